/*
 * Holds the text and dialog type for one network error dialog.
 */
using Zenmetor.ContractKiller3;
using Zenmetor.Localization;
using Diagnostics;
using LZ4Sharp;

namespace Services
{
	public class NetworkErrorDesc
	{
		public string caption;
		public string message;
		public string printoutUI;
		public ErrorDialogType dialogType;
	}
}
