namespace Zenmetor.ContractKiller3.SentryGun
{
	// A dormant gun on a spawn node; once woken it turns to alert.
	public class SentryGun : Unit
	{
		public bool awake;

		public void WakeUp()
		{
			if (awake || IsDead)
			{
				return;
			}
			awake = true;
			GameMessenger.Get<MessageUnitAlertStateActivated>().Send(this);
		}
	}
}
