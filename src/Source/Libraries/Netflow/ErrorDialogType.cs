namespace Zenmetor.ContractKiller3
{
	public enum ErrorDialogType
	{
		Undefined,
		Close,
		Retry,
		Restart,
		RetryOrClose,
		RestartOrClose,
		NoButtons,
		Update
	}
}
