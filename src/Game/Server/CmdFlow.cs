namespace Zenmetor.ContractKiller3.Game.Server
{
	// How a command is settled when the server reports it as a duplicate transaction (see ServerRequest).
	public enum CmdFlow
	{
		Directive,
		Question,
		Exchange
	}
}
