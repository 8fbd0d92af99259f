namespace Zenmetor.ContractKiller3
{
	// A provider of extra values for the FPS/memory log record.
	public abstract class FPSMemDataAbstract
	{
		protected abstract void Fill(FPSMemRecord record);
	}
}
