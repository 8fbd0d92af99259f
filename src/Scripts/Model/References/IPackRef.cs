namespace Zenmetor.ContractKiller3.Model
{
	public interface IPackRef
	{
		string pack_id { get; }
	}
}
