namespace Zenmetor.ContractKiller3
{
	// A part of the tutorial HUD that is switched on and off with it.
	public interface ITutorialEntity
	{
		void Activate();
		void Deactivate();
	}
}
