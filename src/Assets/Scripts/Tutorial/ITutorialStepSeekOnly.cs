namespace Zenmetor.ContractKiller3
{
	// Marks tutorial steps that only serve to seek (jump) to a point of the tutorial.
	public interface ITutorialStepSeekOnly
	{
	}
}
