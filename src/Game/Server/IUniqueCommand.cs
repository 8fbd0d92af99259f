namespace Zenmetor.ContractKiller3.Game.Server
{
	public interface IUniqueCommand
	{
		object UniquenessDomain { get; }
		bool IsTimeCritical { get; }
	}
}
