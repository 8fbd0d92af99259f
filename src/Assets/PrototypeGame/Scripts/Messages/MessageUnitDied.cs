namespace Zenmetor.ContractKiller3
{
	// A unit died.
	public class MessageUnitDied : Message
	{
		public void Send(Unit unit, Zenmetor.Destructible.IWeapon weapon, Zenmetor.Destructible.Hitable hitable)
		{
			SendAll((m) => (m as ISubscriber).OnUnitDied(unit, weapon, hitable));
		}

		public interface ISubscriber : Message.ISubscriber
		{
			void OnUnitDied(Unit unit, Zenmetor.Destructible.IWeapon weapon, Zenmetor.Destructible.Hitable hitable);
		}
	}
}
