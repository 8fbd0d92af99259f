using UnityEngine;

namespace Zenmetor.ContractKiller3
{
	// A rocketeer started aiming at a point.
	public class MessageRocketeerAimingStarted : Message
	{
		public void Send(object rocketeer, Vector3 point)
		{
			SendAll((m) => (m as ISubscriber).OnRocketeerAimingStarted(rocketeer, point));
		}

		public interface ISubscriber : Message.ISubscriber
		{
			void OnRocketeerAimingStarted(object rocketeer, Vector3 point);
		}
	}
}
