using UnityEngine;

namespace Zenmetor.ContractKiller3
{
	// A touch on the gameplay screen.
	public class MessageTouch : Message
	{
		public enum Type
		{
			Clicked
		}

		public void Send(Type inputType, Vector2 screenPos)
		{
			SendAll((m) => (m as ISubscriber).OnTouch(inputType, screenPos));
		}

		public interface ISubscriber : Message.ISubscriber
		{
			void OnTouch(Type inputType, Vector2 screenPos);
		}
	}
}
