using Zenmetor.Actor;
using Zenmetor.ContractKiller3.HUD;

namespace Zenmetor.ContractKiller3
{
	// Shows or hides a part of an actor's HUD plate.
	public class MessageUnitPlatePart : Message
	{
		public void Send(UnitPlate.PlateType plateType, bool visible, DestructibleActor actor)
		{
			SendAll((m) => (m as ISubscriber).OnUnitPlatePartUpdated(plateType, visible, actor));
		}

		public interface ISubscriber : Message.ISubscriber
		{
			void OnUnitPlatePartUpdated(UnitPlate.PlateType plateType, bool visible, DestructibleActor actor);
		}
	}
}
