using Zenmetor.Actor;

namespace Zenmetor.ContractKiller3
{
	// Removes an actor's HUD plate.
	public class MessageUnitPlateRemove : Message
	{
		public void Send(DestructibleActor actor)
		{
			SendAll((m) => (m as ISubscriber).OnUnitPlateRemove(actor));
		}

		public interface ISubscriber : Message.ISubscriber
		{
			void OnUnitPlateRemove(DestructibleActor actor);
		}
	}
}
