using Zenmetor.ContractKiller3.Model;

namespace Zenmetor.ContractKiller3
{
	// The top board's energy tap: energy bars out of the maximum and the energy rechargers owned;
	// a recharger is used (Play.ConsumeEnergyItem) while energy is not full.
	public class EnergyDialog : ModalDialogContent, MessageEnergyChanged.ISubscriber
	{
		private const string RESOURCE_PATH = "GUI/Menu/Prefabs/EnergyDialog";

		public LabelLocalization EnergyLabel;
		public LabelLocalization OneRechargerAmountLabel;
		public LabelLocalization FullRechargerAmountLabel;
		public UIButton OneRechargerButton;
		public UIButton FullRechargerButton;

		public static EnergyDialog Create()
		{
			EnergyDialog dialog = ModalDialog.CreateFrom(RESOURCE_PATH) as EnergyDialog;

			dialog.Refresh();
			GameMessenger.Get<MessageEnergyChanged>().Subscribe(dialog);

			dialog.Init();

			return dialog;
		}

		public void OnEnergyChanged(int amount)
		{
			Refresh();
		}

		public void OnOneRechargerTapped()
		{
			Consume(CountableItem.Type.one_energy_recharger);
		}

		public void OnFullRechargerTapped()
		{
			Consume(CountableItem.Type.full_energy_recharger);
		}

		public void OnCloseTapped()
		{
			Destroy();
		}

		private void Consume(CountableItem.Type type)
		{
			if (Env.play.IsEnergyFull() || !Env.play.rules.CanConsumeItem(type))
				return;

			Env.play.ConsumeEnergyItem(type);
		}

		private void Refresh()
		{
			var rules = Env.play.rules;
			EnergyLabel.nonLocalizedText = rules.GetEnergy() + "/" + rules.GetMaxEnergy();

			bool full = Env.play.IsEnergyFull();
			int one = rules.GetAmount(CountableItem.Type.one_energy_recharger);
			int all = rules.GetAmount(CountableItem.Type.full_energy_recharger);
			OneRechargerAmountLabel.nonLocalizedText = one.ToString();
			FullRechargerAmountLabel.nonLocalizedText = all.ToString();
			OneRechargerButton.isEnabled = one > 0 && !full;
			FullRechargerButton.isEnabled = all > 0 && !full;
		}

		private void OnDestroy()
		{
			GameMessenger.UnsubscribeFromAll(this);
		}
	}
}
