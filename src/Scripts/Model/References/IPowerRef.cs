namespace Zenmetor.ContractKiller3.Model
{
	public interface IPowerRef
	{
		int power { get; }
	}
}
