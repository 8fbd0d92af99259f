namespace Services
{
	// The network operations; their names are the keys of the "timeouts" table of Environment.config.
	public enum OperationCode
	{
		ZenmetorOnInit = 1,
		DCPUpdate,
		StatusCheck,
		ServerRequest,
		IAPPurchase,
		ZenmetorOnAuthenticate,
		ZenmetorOnCGSMessage,
		ZenmetorOnLBPlayerEntry,
		ZenmetorOnLBEntriesByRankRange,
		ZenmetorOnABTesting,
		ZenmetorOnMail,
		RequestFindOpponent,
		RequestDuplicate,
		NetworkConnection
	}
}

namespace Game.OperationCode
{
}
