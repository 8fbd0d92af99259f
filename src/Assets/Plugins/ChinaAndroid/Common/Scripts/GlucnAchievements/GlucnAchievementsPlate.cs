using UnityEngine;
using Zenmetor;
using Zenmetor.ContractKiller3;
using Zenmetor.ContractKiller3.Game.Server;
using Zenmetor.ContractKiller3.Model;

// One achievement on the achievements screen: its name, text, progress and reward; a reached one is received once.
public class GlucnAchievementsPlate : MonoBehaviour
{
	public LabelLocalization NameLabel;
	public LabelLocalization InfoLabel;
	public LabelLocalization CountLabel;
	public UISprite RewardIcon;
	public UIButton ReceiveButton;
	public GameObject ReceivedMark;

	private GlucnAchievementsItem _item;

	public GlucnAchievementsItem Item
	{
		get { return _item; }
	}

	public void Init(GlucnAchievementsItem item)
	{
		_item = item;
		NameLabel.nonLocalizedText = item.Name;
		InfoLabel.nonLocalizedText = item.Info;
		RewardIcon.spriteName = item.RewardSpriteName;
		ReceiveButton.onClick.Clear();
		ReceiveButton.onClick.Add(new EventDelegate(OnReceiveTapped));
		Refresh();
	}

	public void Refresh()
	{
		_item.UpdateState();
		CountLabel.nonLocalizedText = _item.CountText;
		ReceiveButton.gameObject.SetActive(_item.CurrentState == GlucnAchievementsItem.State.ToReceive);
		ReceivedMark.SetActive(_item.CurrentState == GlucnAchievementsItem.State.Received);
	}

	public void OnReceiveTapped()
	{
		if (_item.CurrentState != GlucnAchievementsItem.State.ToReceive)
			return;
		GlucnAchievementsManager.SetAchievement(_item.id, GlucnAchievementsItem.State.Received);
		switch (_item.reward)
		{
		case "sc":
			Env.play.rules.AddCurrency(_item.amount, CountableItem.Type.sc, CurrencySource.GAME);
			break;
		case "hc":
			Env.play.rules.AddCurrency(_item.amount, CountableItem.Type.hc, CurrencySource.GAME);
			break;
		case "knife":
			AddItem(CountableItem.Type.knife);
			break;
		case "medical":
			AddItem(CountableItem.Type.medkit);
			break;
		case "grenade":
			AddItem(CountableItem.Type.sticky_grenade);
			break;
		case "rocket":
			AddItem(CountableItem.Type.law_rocket);
			break;
		}
		EnvComponent.Instance.SaveOfflineGame();
		DailyBonusReceivedDialog.Create(_item.RewardSpriteName, _item.amount);
		Refresh();
	}

	private void AddItem(CountableItem.Type type)
	{
		Env.play.rules.gameState.Inventory.AddCountableItem(type, _item.amount);
		GameMessenger.Get<MessageCountableAmountChanged>().Send(CountableItem.id(type), Env.play.rules.GetAmount(type));
	}
}
