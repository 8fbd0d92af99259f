namespace Zenmetor.ContractKiller3.Model
{
	public interface IOverridableRef
	{
		void Refresh();
	}
}
