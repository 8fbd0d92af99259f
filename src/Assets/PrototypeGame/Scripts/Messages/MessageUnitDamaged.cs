namespace Zenmetor.ContractKiller3
{
	// A unit took damage.
	public class MessageUnitDamaged : Message
	{
		public void Send(Unit unit, Zenmetor.Destructible.IWeapon weapon, DamageDescription damage, Zenmetor.Destructible.Hitable hitable)
		{
			SendAll((m) => (m as ISubscriber).OnUnitDamaged(unit, weapon, damage, hitable));
		}

		public interface ISubscriber : Message.ISubscriber
		{
			void OnUnitDamaged(Unit unit, Zenmetor.Destructible.IWeapon weapon, DamageDescription damage, Zenmetor.Destructible.Hitable hitable);
		}
	}
}
