namespace Zenmetor.ContractKiller3
{
	// The modal "please wait" blocker shown while a server operation runs. Calls nest: the dialog
	// shows on the first ShowModal and goes with the matching last HideModal.
	public class DialogWait : ModalDialogContent
	{
		private const string RESOURCE_PATH = "GUI/Common/Prefabs/DialogWait";

		private static DialogWait _instance;
		private static int _count;

		public static void ShowModal()
		{
			_count++;
			if (_instance == null)
			{
				_instance = ModalDialog.CreateFrom(RESOURCE_PATH) as DialogWait;
				_instance.Init();
			}
		}

		public static void HideModal()
		{
			if (_count > 0)
			{
				_count--;
			}
			if (_count == 0 && _instance != null)
			{
				_instance.Destroy();
				_instance = null;
			}
		}
	}
}
