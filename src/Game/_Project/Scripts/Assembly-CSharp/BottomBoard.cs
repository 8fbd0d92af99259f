/*
 * Runs the bottom tab bar of the menu screens. A tab selection switches screens through
 * ScreensManager, and the bar's badges, locks and VIP tab follow the game state. Reinit is the
 * main entry point: it stores the play callback, slides the bar in or out when its active state
 * changes, then refreshes locks, badges, the VIP tab and the layout. Locks come first because
 * every badge check reads LockableButton.IsLocked. Messages subscribed in Start trigger partial
 * refreshes, and OnDestroy drops them. The VIP tab's visibility changes the tab count, so a change
 * in it forces RefreshLayout.
 */
using zenmetor.Gluon;
using Zenmetor;
using Zenmetor.ContractKiller3;
using guid = System.Guid;
using NGUIControlsLibrary;
using Zenmetor.ContractKiller3.Server;
using Zenmetor.ContractKiller3.Game.WatchdogReference;
using Zenmetor.ContractKiller3.Model;
using Zenmetor.ContractKiller3.Game.Server;
using Zenmetor.Localization;
using Zenmetor.UIAnimation;
using zenmetor.Gluon.Game;
using UnityEngine;
using message = zenmetor.Gluon.Message;
using UnityEngine.SocialPlatforms;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zenmetor
{
	namespace ContractKiller3
	{
		[RequireComponent(typeof(TabControl))]
		public class BottomBoard
			: MonoBehaviour
			, Message.ISubscriber
			, MessageCountableAmountChanged.ISubscriber
			, MessageMailReceived.ISubscriber
			, MessageOverrideChanged.ISubscriber
			, MessageSupplyChanged.ISubscriber
			, MessageWatchdogItemAdded.ISubscriber
			, MessageWatchdogItemExpired.ISubscriber
		{
			public enum Category { None, Home, Store, Base, Social, PVP, VIP, Campaign }
			private const string _path = "GUI/Menu/Prefabs/BottomBoard";
			public TabControl TabControl;
			public TabButton HomeButton;
			public TabButton StoreButton;
			public TabButton BaseButton;
			public TabButton SocialButton;
			public TabButton PVPButton;
			public TabButton VIPButton;
			public TabButton CampaignButton;
			public GameObject PlayButton;
			public GameObject PlayButtonShadow;
			public UILabel PlayButtonLabel;
			public GameObject StoreBadge;
			public LabelLocalization StoreBadgeLabel;

			public GameObject MapBadge;
			public LabelLocalization MapBadgeLabel;

			public GameObject SocialBadge;
			public LabelLocalization SocialBadgeLabel;

			public GameObject SupplyBadge;
			public LabelLocalization SupplyBadgeLabel;

			public WatchdogTimerPlate VIPButtonTimerPlate;
			public GameObject VIPToReward;
			public LabelLocalization VIPAmountToReward;

			/// <summary>
			/// Set by Reinit. The Play button is visible exactly when this is non-null, and
			/// OnPlayTapped relies on that.
			/// </summary>
			private Action _onPlayEvent;
            /// <summary>
            /// Resting local position, captured in Awake. The slide animations move between this
            /// point and a point 200 units below it.
            /// </summary>
            private Vector2 _localPos;
			/// <summary>
			/// Last requested visibility. Reinit compares against it so that only a real change
			/// plays a slide animation.
			/// </summary>
			private bool _active = false;

				public void Reinit(bool shouldBeActive, Action onPlay)
			{
				// Example: with _active false and shouldBeActive true, activating is true and the
				// bar slides in. Calling again with true gives neither flag, so only the contents
				// are refreshed.
				var activating =  !_active && shouldBeActive;
				var deactivating = _active && !shouldBeActive;
				_active = shouldBeActive;

				_onPlayEvent = onPlay;
				PlayButton.SetActive(_onPlayEvent != null);
				// The Campaign tab and the Play button take turns: the Campaign tab shows exactly
				// when the Play button is hidden.
				CampaignButton.gameObject.SetActive(!PlayButton.activeSelf);

				var outPos = _localPos + new Vector2(0, -200f);
				if(activating)
				{
					// The object must be active for the animation to run. On the way out it is
					// hidden only in the completion callback, so the slide stays visible.
					gameObject.SetActive(true);
					// AddMissingComponent reuses any existing animation component, so each
					// transition reconfigures the same one.
					var anim = NGUITools.AddMissingComponent<UIAnimationMoveAbsolute>(gameObject);
					anim.Setup(outPos, _localPos, 0f, 0.5f, UIAnimation.Interpolators.EasingType.CircularOut);
					anim.ForcePlay();
				}
				else if(deactivating)
				{
					var anim = NGUITools.AddMissingComponent<UIAnimationMoveAbsolute>(gameObject);
					anim.Setup(_localPos, outPos, 0f, 0.5f, UIAnimation.Interpolators.EasingType.Linear);
					anim.ForcePlay(() => gameObject.SetActive(false));
				}

				// Must run before RefreshBadge, because the store, map, social and supply badges
				// all check the tab locks.
				UpdateLocks();
				RefreshBadge();
				RefreshVIPButton();
				// RefreshVIPButton redoes the layout only when the VIP tab's visibility flips, so
				// this call covers every other case.
				RefreshLayout();
			}

			public void UpdateLocks()
			{
				// Lock state comes from the tutorial flags. The VIP tab is never locked here.
				SetButtonLocked(HomeButton, TutorialProps.HomeLocked);
				SetButtonLocked(StoreButton, TutorialProps.StoreLocked);
				SetButtonLocked(BaseButton, TutorialProps.BaseUpgradeLocked);
				SetButtonLocked(SocialButton, TutorialProps.SocialLocked);
				SetButtonLocked(PVPButton, TutorialProps.PvPLocked);
				SetButtonLocked(CampaignButton, TutorialProps.CampaignLocked);
			}

			/// <summary>
			/// Purely visual: it shows the shadow and dims the label to alpha 0.2. OnPlayTapped
			/// still fires.
			/// </summary>
			public void SetPlayButtonLock(bool locked)
			{
				PlayButtonShadow.SetActive(locked);
				PlayButtonLabel.alpha = locked ? 0.2f : 1f;
			}

			/// <summary>
			/// Hooked to TabControl.OnSelected in Awake. The Base tab passes an initializer that
			/// loads the equipped base into UpgradesScreen, and it uses false where the other tabs
			/// pass true.
			/// </summary>
			private void OnSelected(TabButton button)
			{
				if(button == HomeButton)
				ScreensManager.Instance.SwitchTo<LandingScreen>(true);
				else if(button == StoreButton)
				ScreensManager.Instance.SwitchTo<StoreCategoriesScreen>(true);
				else if(button == BaseButton)
				{
                    ScreensManager.Instance.SwitchTo<UpgradesScreen>(s => (s as UpgradesScreen).Init(Env.play.GetEquippedBaseDescriptor()), false);
				}else if(button == SocialButton)
				ScreensManager.Instance.SwitchTo<SocialScreen>(true);
				else if(button == PVPButton)
				ScreensManager.Instance.SwitchTo<PVPLandingScreen>(true);
				else if(button == VIPButton)
				ScreensManager.Instance.SwitchTo<VIPEventScreen>(true);
				else if(button == CampaignButton)
				GoToCampaign();
			}

			public void OnPlayTapped()
			{
				// Has no null check. It relies on Reinit hiding the Play button whenever no
				// callback is set.
				_onPlayEvent();
			}

			public void OnOverrideChanged()
			{
				RefreshVIPButton();
                RefreshBadge();
            }

			#region watchdog

			/// <summary>
			/// The VIP tab exists only while the current VIP event has a watchdog item, so adding
			/// or expiring items changes its visibility.
			/// </summary>
			public void OnWatchdogItemExpired(string itemId)
			{
				RefreshVIPButton();
			}

			public void OnWatchdogItemAdded(string itemId)
			{
				RefreshVIPButton();
			}

			#endregion

			public void OnApplicationPause(bool pause)
			{
				// On resume, the VIP event may have expired or started while the app was paused.
				if(!pause)
				RefreshVIPButton();
			}

			public void Select(Category category)
			{
				switch(category)
				{
					case Category.Home: TabControl.SelectItem(HomeButton); break;
					case Category.Store: TabControl.SelectItem(StoreButton); break;
					case Category.Base: TabControl.SelectItem(BaseButton); break;
					case Category.Social: TabControl.SelectItem(SocialButton); break;
					case Category.PVP: TabControl.SelectItem(PVPButton); break;
					case Category.VIP: TabControl.SelectItem(VIPButton); break;
					case Category.Campaign: TabControl.SelectItem(CampaignButton); break;
					// None clears the selection instead of selecting a tab.
					case Category.None: ResetSelection(); break;
				}
			}

			public void OnMailReceived(IEnumerable<MailMessage> messages)
			{
				// Ignored while the bar is hidden. The RefreshBadge call in Reinit catches up when
				// the bar is shown again.
				if(!gameObject.activeInHierarchy)
					return;

				RefreshSocialBadge();
			}

			public void OnSupplyChanged()
			{
				RefreshSupplyBadge();
			}

			public void OnCountableAmountChanged(string id, int amount)
			{
				// Only hard currency matters here, because the VIP tab shows how much of it is
				// still needed for the reward.
				if(id == CountableItem.id(CountableItem.Type.hc))
					RefreshVIPButton();
			}

			private void Awake()
			{
                // Captured before any animation moves the transform, so it stays the true rest
                // point.
                _localPos = transform.localPosition;
				TabControl.OnSelected += OnSelected;
            }

			private void Start()
			{
				GameMessenger.Get<MessageOverrideChanged>().Subscribe(this);
				GameMessenger.Get<MessageMailReceived>().Subscribe(this);
				GameMessenger.Get<MessageSupplyChanged>().Subscribe(this);
				GameMessenger.Get<MessageWatchdogItemExpired>().Subscribe(this);
				GameMessenger.Get<MessageWatchdogItemAdded>().Subscribe(this);
				GameMessenger.Get<MessageCountableAmountChanged>().Subscribe(this);

				// At most one of these runs per Start. The install-rewards dialog runs once per
				// save: the flag is set and saved offline right away. Otherwise the notice screen
				// opens once per session if notices exist. Neither runs during the tutorial.
				if(!Env.play.rules.gameState.installRewards510 && !Env.play.rules.gameState.TutorialData.InProgress())
				{
					InstallRewardsDialog.Create();
					Env.play.rules.gameState.installRewards510 = true;
					EnvComponent.Instance.SaveOfflineGame();
				}
				else if(!Services.Play.showNoticeOnceTime && NoticeManager.Instance.Notices.Count > 0 && !Env.play.rules.gameState.TutorialData.InProgress())
				{
					ScreensManager.Instance.SwitchTo<NoticeScreen>();
					Services.Play.showNoticeOnceTime = true;
				}
            }

			private void OnDestroy()
			{
				GameMessenger.UnsubscribeFromAll(this);
			}

			/// <summary>
			/// Yields tabs in TabControl order. Only the VIP tab is skipped when it is inactive;
			/// every other tab keeps its slot whatever its active state.
			/// </summary>
			private IEnumerable<GameObject> GetItems()
			{
				for(int i = 0; i < TabControl.Items.Count; ++i)
				{
					var button = TabControl.Items[i].gameObject;
					if(button == VIPButton.gameObject && !button.activeSelf)
						continue;
					yield return button;
				}
			}

			private void RefreshLayout()
			{
				// The width is split into 2n-1 units: each tab gets two units and Home gets the
				// remainder. Example: width 1000 and 5 tabs gives 1000/9 = 111 (integer division),
				// other tabs 222, Home 1000 - 888 = 112, so the slots fill the full width.
				var buttonsCount = GetItems().Count();
				var buttonWidth = Utils.GetWidth() / (2 * buttonsCount - 1);
				var otherButtonWidth = buttonWidth * 2;
				var homeButtonWidth = Utils.GetWidth() - otherButtonWidth * (buttonsCount - 1);

				// Starts at the left edge, measured from the centered origin. Each tab is centered
				// in its slot, then the cursor moves on by the slot width.
				var currentPositionX = -Utils.GetWidth() / 2;
				foreach(var button in GetItems())
				{
					var buttonWidthToSet = button == HomeButton.gameObject ? homeButtonWidth : otherButtonWidth;
					var localPositionX = currentPositionX + buttonWidthToSet / 2;

					var positionVector = button.transform.localPosition;
					positionVector.x = localPositionX;
					button.transform.localPosition = positionVector;

					// The collider and the sprite are both resized, so the tap area matches the
					// drawn button.
					var sizeVector = button.GetComponent<BoxCollider>().size;
					sizeVector.x = buttonWidthToSet;
					button.GetComponent<BoxCollider>().size = sizeVector;
					button.GetComponent<UISprite>().width = buttonWidthToSet;

					currentPositionX += buttonWidthToSet;
				}
            }

            public void RefreshSocialBadge()
            {
                // While a tutorial is running, messages is null, the count is 0 and the badge
                // stays hidden.
                IEnumerable<MailMessage> messages =
                    Env.tutorial == null ? Env.mailDispatcher.LastReceivedMailMessages : null;
                int unreadAttacks = messages != null ? messages.Count(m => !m.isRead && m.subject == "Defense") : 0;
                bool needToShow = unreadAttacks > 0 && !SocialButton.gameObject.GetComponent<LockableButton>().IsLocked();
                SocialBadge.SetActive(needToShow);
                // The count is written even when the badge is hidden.
                SocialBadgeLabel.nonLocalizedText = unreadAttacks.ToString();

                // The new-battle-log dialog opens only the first time the badge appears. The
                // staticData flag blocks repeats.
                if(needToShow && !Env.staticData.NewAttackBattleLogShowed)
                {
                    Env.staticData.NewAttackBattleLogShowed = true;
                    NewBattleLogDialog.Create(messages);
                }
            }

			private void ResetSelection()
			{
				TabControl.ResetSelection();
			}

			private void GoToCampaign()
			{
                ScreensManager.Instance.SwitchTo<PVECampaignScreen>();
			}

			/// <summary>
			/// Each badge needs both a badged item and an unlocked tab. The label is localized only
			/// while the badge is visible.
			/// </summary>
			private void RefreshBadge()
			{
				var item = Env.play.GetStoreItemWithBadgeInStore();
				bool storeBadgeVisible = item != null && !StoreButton.gameObject.GetComponent<LockableButton>().IsLocked();
				StoreBadge.SetActive(storeBadgeVisible);
				if(storeBadgeVisible)
				{
					StoreBadgeLabel.nonLocalizedText = Strings.GetString(item.Get_lid_store_badge_text());
				}

				var chapter = Env.play.GetChapterWithBadge();
				bool mapBadgeVisible = chapter != null && !CampaignButton.gameObject.GetComponent<LockableButton>().IsLocked();
				MapBadge.SetActive(mapBadgeVisible);
				if(mapBadgeVisible)
				{
					MapBadgeLabel.nonLocalizedText = Strings.GetString(chapter.Get_lid_badge_text());
				}

				RefreshSocialBadge();
				RefreshSupplyBadge();
			}

			private void SetButtonLocked(TabButton button, bool locked)
			{
				button.GetComponent<LockableButton>().SetLocked(locked);
			}

			private void RefreshSupplyBadge()
			{
				// Shown only when the collector is full, the promotion is not tutorial-locked, the
				// Home tab is unlocked and the current screen is not LandingScreen. The label is
				// always "!".
				SupplyBadge.SetActive(Env.supplyCollector.full && !TutorialProps.CollectSupplyPromotionLocked && !HomeButton.gameObject.GetComponent<LockableButton>().IsLocked() && ScreensManager.Instance.GetCurrentScreen().GetType() != typeof(LandingScreen));
				SupplyBadgeLabel.nonLocalizedText = "!";
			}

			private void RefreshVIPButton()
			{
				// Compared at the end, so the layout is recomputed only when the VIP tab appears
				// or disappears.
				bool prevValue = VIPButton.gameObject.activeSelf;
				var vipEvent = Env.play.rules.RefreshAndGetCurrentVIPEvent();
				// The tab shows only when a current VIP event exists and the watchdog holds an
				// item under its id.
				var item = vipEvent != null ? Env.watchdog.GetItem(vipEvent.id) : null;
				VIPButton.gameObject.SetActive(item != null);
				if(item != null)
				{
					VIPButtonTimerPlate.Init(item);
					var hcToReward = Env.play.GetHCToVIPReward();
					VIPToReward.SetActive(hcToReward > 0);
					if(hcToReward > 0)
					{
						// The "n0" format adds group separators with no decimals: 1500 becomes
						// "1,500" in an English culture.
						VIPAmountToReward.nonLocalizedText = hcToReward.ToString("n0");
					}

					// Attempted on every refresh while the VIP tab is visible.
					Env.events.TryShowNewVIPEventPopup();
				}

				if(prevValue != VIPButton.gameObject.activeSelf)
				RefreshLayout();
			}

			private void Update()
			{
			}
		}
	}
}
