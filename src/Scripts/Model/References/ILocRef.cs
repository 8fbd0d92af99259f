namespace Zenmetor.ContractKiller3.Model
{
	public interface ILocRef
	{
	}
}
