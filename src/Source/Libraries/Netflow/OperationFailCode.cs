namespace Services
{
	public enum OperationFailCode
	{
		None = 0,
		OperationTimeout,
		AuthenticationFail,
		AuthenticationTimeout,
		PlayerIsBanned,
		ServerResponseTimeout,
		ServerResponsedFail,
		ServerExchangeLost,
		GluonMessageError,
		GluonException,
		IAPProductsValidationFail,
		IAPTransactionFail,
		IAPPurchaseValidationFail,
		IAPPurchaseValidationReject,
		DCPFailed,
		DCPConfigsFailed,
		DCPClientObsolete,
		DCPClientDeprecated,
		ServerChangedVersion,
		ServerMaintenance,
		ServerThrottle
	}
}
