using UnityEngine;
using Zenmetor.UIAnimation;

namespace Zenmetor.ContractKiller3
{
	// The menu's bottom board buttons the tutorial leads to; focus makes a button blink.
	public static class TutorialBottomBoard
	{
		public enum Button { Campaign, Fight, Base }

		public static void SetButtonFocus(Button button, bool focus)
		{
			UIWidget widget = GetButtonWidget(button);
			if (widget == null)
				return;
			UIAnimationPresets.StopTutorialBlinking(widget);
			if (focus)
				UIAnimationPresets.StartTutorialBlinking(widget);
		}

		public static UIWidget GetButtonWidget(Button button)
		{
			BottomBoard board = ScreensManager.Instance != null ? ScreensManager.Instance.BottomBoard : null;
			if (board == null)
				return null;
			GameObject go = button == Button.Campaign ? board.CampaignButton.gameObject
				: button == Button.Fight ? board.PlayButton
				: board.BaseButton.gameObject;
			return go != null ? go.GetComponent<UIWidget>() : null;
		}
	}
}
