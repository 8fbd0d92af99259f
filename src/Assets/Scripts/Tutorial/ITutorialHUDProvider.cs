namespace Zenmetor.ContractKiller3
{
	// Gives tutorial steps the HUD they draw on.
	public interface ITutorialHUDProvider
	{
		TutorialHUD hud { get; }
	}
}
