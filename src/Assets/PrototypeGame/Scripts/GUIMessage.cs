using System;

namespace Zenmetor.ContractKiller3
{
	// A text message for the mission HUD (see MessageShowHUDMessage, TutorialMessage.OnShowHUDMessage).
	public class GUIMessage
	{
		public class Message
		{
			public string message;
			public float lifeTime;
			public int priority;
			public Func<bool> isActual;
		}
	}
}
