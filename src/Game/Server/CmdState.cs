namespace Zenmetor.ContractKiller3.Game.Server
{
	public enum CmdState
	{
		PendingForStart,
		SentAndWaitingForResponse,
		ReceivedResponse,
		Failed,
		Serialized
	}
}
