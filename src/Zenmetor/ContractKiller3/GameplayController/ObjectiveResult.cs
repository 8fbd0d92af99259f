namespace Zenmetor.ContractKiller3.GameplayController
{
	// How a mission objective ended; None (0, also PlayerPrefs' default) for one not lost.
	public enum ObjectiveResult
	{
		None,
		Forfeit,
		PlayerDied,
		TimerExpired,
		BombExploded
	}
}
