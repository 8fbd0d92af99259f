using Zenmetor.ContractKiller3.Model;
using UnityEngine;

namespace Zenmetor.ContractKiller3
{
	// A side panel of the campaign map for the selected mission (briefing, timer reset, weapon lock),
	// made from its prefab under the screen's SidePanelParent; the screen owns and removes it.
	public class CampaignScreenSidePanel : MonoBehaviour
	{
		protected PVECampaignScreen _campaignScreen;

		public static CampaignScreenSidePanel Create(PVECampaignScreen parentScreen, string path)
		{
			GameObject go = Utils.LoadAndInstantiate(path);
			Utils.PlaceUnderAndApplyLayer(go, parentScreen.SidePanelParent);
			CampaignScreenSidePanel panel = go.GetComponent<CampaignScreenSidePanel>();
			panel._campaignScreen = parentScreen;
			return panel;
		}

		public virtual Vector2 GetSize()
		{
			return Vector2.zero;
		}

		public virtual void Init(MissionRef mission, bool cheat)
		{
		}

		public virtual void OnPlayButton()
		{
		}
	}
}
