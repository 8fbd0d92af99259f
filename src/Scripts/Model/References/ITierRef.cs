namespace Zenmetor.ContractKiller3.Model
{
	public interface ITierRef
	{
		float tier { get; }
	}
}
