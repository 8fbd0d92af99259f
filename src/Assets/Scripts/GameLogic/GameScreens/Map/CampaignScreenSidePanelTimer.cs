/*
 * Shows a countdown side panel for a repeatable mission set that is waiting to reset, and offers a
 * store purchase that unlocks the set at once. Init caches the reset time and the matching store
 * item, then builds a buy button. A successful purchase unlocks the set, hides this panel and
 * shows the panel for the selected plate. Play stays locked, and Update refreshes the timer once
 * per second until the reset time passes, then hides the panel.
 */
using Zenmetor.ContractKiller3.Game.Server;
using Zenmetor.ContractKiller3.Model;
using Zenmetor.Localization;
using Zenmetor.UIAnimation;
using UnityEngine;

namespace Zenmetor.ContractKiller3
{
    public class CampaignScreenSidePanelTimer : CampaignScreenSidePanel
    {
        const string PREFAB_PATH = "GUI/Menu/Prefabs/Map/CampaignScreenSidePanelTimerReset";

        public LabelLocalization TitleLabel;
        public LabelLocalization TextLabel1;
        public LabelLocalization TextLabel2;
        public LabelLocalization TextLabel3;
        public UISprite MissionLine;
        public UIWidget Background;
        public LabelLocalization TimerLabel;
        public Transform BuyButtonPlace;

        /// <summary>
        /// Reset moment from GetTimeWhenMissionResets, compared with Env.serverTime.UtcNow.
        /// </summary>
        System.DateTime _timerFinishTime;
        StoreItemRef _storeItem;

        DoRarely _timerDoRarely = new DoRarely();

        public static CampaignScreenSidePanel Create(PVECampaignScreen parentScreen)
        {
            return CampaignScreenSidePanel.Create(parentScreen, PREFAB_PATH);
        }

        public override Vector2 GetSize()
        {
            return Background.localSize;
        }

        public override void Init(MissionRef mission, bool cheat)
        {
            _timerFinishTime = Env.play.GetTimeWhenMissionResets(mission);
            // Store item whose item id equals the mission set's id; Find gives null when there is
            // none.
            _storeItem = Env.play.reference.GetAll<global::Zenmetor.ContractKiller3.Model.StoreItemRef>().Find(i => i.Get_item_id() == mission.missions_set_ref.id);

            StoreBuyButton.CreateButton(_storeItem, BuyButtonPlace, (currency, price) => { 
                Env.play.TryToBuy(_storeItem, currency, price, true,
                    (item, currency_, price_, withConversion) => {
                            Env.play.UnlockRepeatableMissionsSet(item.id, currency_, withConversion); 
                            _campaignScreen.HideCurrentSidePanel();
                            _campaignScreen.ShowSidePanelForSelectedPlate();
                    }
                );
            });

            if (Env.qualitySettings.Quality.currentQuality.uiAnimationsLod > 0)
            {
                TitleLabel.gameObject.AddMissingComponent<UIAnimationTypingTextWithSticking>().Setup(0.4f, 0.2f, 0.5f).Pause().Play();
                TextLabel1.gameObject.AddMissingComponent<UIAnimationTypingText>().Setup(0.7f, 0.5f).Pause().Play();
                TextLabel2.gameObject.AddMissingComponent<UIAnimationTypingText>().Setup(1.1f, 0.5f).Pause().Play();
                TextLabel3.gameObject.AddMissingComponent<UIAnimationTypingText>().Setup(1.5f, 0.5f).Pause().Play();
                MissionLine.gameObject.AddMissingComponent<UIAnimationScaleAbsolute>().Setup(new Vector2(0.1f, 1), Vector2.one, 0.3f).ForcePlay();
            }

            // Play is locked while the countdown is shown.
            ScreensManager.Instance.BottomBoard.SetPlayButtonLock(true);
        }

        public void OnBuyButtonClicked()
        {
        }

        void Update()
        {
            // DoEvery(1.0f) limits the check and label update to about once per second rather than
            // every frame.
            if (_timerDoRarely.DoEvery(1.0f))
            {
                var now = Env.serverTime.UtcNow;

                if (now > _timerFinishTime)
                {
                    _campaignScreen.HideCurrentSidePanel();
                }
                else
                {
                    var timeLeft = _timerFinishTime - now;
                    // Uses TimeSpan.Hours, so whole days are not shown; 1 day 2 h 3 min 4 s
                    // displays as 02:03:04.
                    TimerLabel.nonLocalizedText = string.Format("{0:D2}:{1:D2}:{2:D2}", timeLeft.Hours, timeLeft.Minutes, timeLeft.Seconds);
                }
            }
        }
    }

}
