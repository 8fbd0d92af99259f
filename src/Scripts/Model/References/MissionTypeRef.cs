namespace Zenmetor.ContractKiller3.Model
{
	public class MissionTypeRef : EntityRef
	{
	}
}
