namespace Zenmetor.ContractKiller3
{
	// Shown once after installing version 5.1.0 (GameState.installRewards510): the install gifts,
	// pictured in the prefab, and a button that closes it.
	public class InstallRewardsDialog : ModalDialogContent
	{
		private const string RESOURCE_PATH = "GUI/Menu/Prefabs/InstallRewardsDialog";

		public static InstallRewardsDialog Create()
		{
			InstallRewardsDialog dialog = ModalDialog.CreateFrom(RESOURCE_PATH) as InstallRewardsDialog;

			dialog.Init();

			return dialog;
		}

		public void OnClaimTapped()
		{
			Destroy();
		}
	}
}
