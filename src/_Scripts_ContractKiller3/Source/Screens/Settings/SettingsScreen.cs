/*
 * Settings screen whose buttons open info dialogs and, on some distribution channels, call SDK
 * actions. The About text is a channel-specific string with the build tag added and the app
 * version name formatted in. OnActivate relabels the customer-care and privacy buttons. For
 * channels kCM, kCT and kCM2 it also relabels the forums and licenses buttons as exit-game and
 * more-games actions, while other channels lose those two buttons. Taps that hand control to the
 * SDK set _tapButtonWithSuspend, and the next resume from pause sends one navigation analytics
 * event and clears the flag. Awake fills the selectors from the saved game settings data.
 */
using UnityEngine;
using Zenmetor.Localization;
using Zenmetor.ContractKiller3.Model;
using Analytics;
using Zenmetor.ContractKiller3.Game;


namespace Zenmetor.ContractKiller3
{
    public class SettingsScreen : BaseScreen
    {
        public SettingsSelectors SettingsSelectors;
        public GameObject HelpShiftBadge;
        public LabelLocalization HelpShiftBadgeLabel;

		public override string TopPanelTitle
		{
			get { return Strings.LID_SETTINGS_SCREEN_TITLE; }
		}

		public override BottomBoard.Category BottomBoardCategory
		{
			get { return BottomBoard.Category.None; }
		}

		/// <summary>
		/// Called when "About" button tapped.
		/// </summary>
		public void OnAboutTapped()
		{
			string info = string.Empty;
			// Only the string id differs between the cases. Each case passes the version name as
			// the single format argument after the build tag is added.
			switch (AGlucnTools.Settings.GetChannel())
			{
			   case GlucnChannelType.kCM:
	               info =
	                    string.Format(CustomAndroidUtils.Instance.AddAndroidBuildTag(Strings.GetString("glucn_about_message_cm"))
	                               , AJavaTools.GameInfo.GetVersionName()
	                             );
	                break;
                case GlucnChannelType.kCM2:
                    info =
                        string.Format(CustomAndroidUtils.Instance.AddAndroidBuildTag(Strings.GetString("glucn_about_message_cm2"))
                                   , AJavaTools.GameInfo.GetVersionName()
                                 );
                    break;
                case GlucnChannelType.kCT:
                    info =
                        string.Format(CustomAndroidUtils.Instance.AddAndroidBuildTag(Strings.GetString("glucn_about_message_ct"))
                                   , AJavaTools.GameInfo.GetVersionName()
                                 );
                    break;
                case GlucnChannelType.kCU:
                    info =
                        string.Format(CustomAndroidUtils.Instance.AddAndroidBuildTag(Strings.GetString("glucn_about_message_cu"))
                                   , AJavaTools.GameInfo.GetVersionName()
                                 );
                    break;
                default:
                    info =
                        string.Format(CustomAndroidUtils.Instance.AddAndroidBuildTag(Strings.GetString("glucn_about_message_other"))
                                   , AJavaTools.GameInfo.GetVersionName()
                                 );
                    break;
			}
            ScrollableDialog.Create(Strings.GetString(Strings.LID_ABOUT_TITLE), info, null);
		}

		/// <summary>
		/// Called when "Customer care" button tapped.
		/// </summary>
        public void OnCustomerCareTapped()
        {
            ScrollableDialog.Create(Strings.GetString("glucn_menu_help_title"), Strings.GetString("glucn_menu_help_context"), null);
        }

		/// <summary>
		/// Called when "Credits" button tapped.
		/// </summary>
		public void OnCreditsTapped()
		{
		    ScrollableDialog.Create(Strings.GetString(Strings.LID_CREDITS_TITLE), CustomAndroidUtils.Instance.AddAndroidCredits(Strings.GetString(Strings.LID_CREDITS_MESSAGE)), null);
		}

		/// <summary>
		/// Called when "Visit forums" button tapped.
		/// </summary>
		public void OnForumsTapped()
		{
            // The flag is set on every channel. The exit-game SDK call runs only for kCM, kCT and
            // kCM2, the channels where OnActivate keeps this button.
            _tapButtonWithSuspend = true;
            Debug.LogError ("Exit Game");
            if(AGlucnTools.Settings.GetChannel() == GlucnChannelType.kCM 
               || AGlucnTools.Settings.GetChannel() == GlucnChannelType.kCT
               || AGlucnTools.Settings.GetChannel() == GlucnChannelType.kCM2
			){
				AGlucnTools.IAP.SdkExitGame();
			}

		}

		/// <summary>
		/// Called when "Privacy terms" button tapped.
		/// </summary>
		public void OnPrivacyTapped()
		{
            // This button sends a gift request on every channel. OnActivate gives it the gift
            // label.
            _tapButtonWithSuspend = true;
            Debug.LogError ("Gift Request");
            AGlucnTools.Gifting.GiftRequest();
		}

		/// <summary>
		/// Called when "Licenses" button tapped.
		/// </summary>
		public void OnLicensesTapped()
		{
            // The more-games SDK view opens only on the same three channels; other channels
            // destroy this button in OnActivate.
            _tapButtonWithSuspend = true;
            Debug.LogError ("More Games");
            if(AGlucnTools.Settings.GetChannel() == GlucnChannelType.kCM 
               || AGlucnTools.Settings.GetChannel() == GlucnChannelType.kCT
               || AGlucnTools.Settings.GetChannel() == GlucnChannelType.kCM2
               ){
                AGlucnTools.IAP.SdkViewMoreGame();
            }
		}

		public void OnSecretTapped()
		{
			ScrollableDialog.Create(Strings.GetString(Strings.LID_SECRET_TITLE), Strings.GetString(Env.ids.SecretInfoText), null);
		}

        void Awake()
        {
            // Runs once per component lifetime, before the first activation.
            SettingsSelectors.Init(Env.play.rules.gameState.gameSettingsData);
        }

        /// <summary>
        /// Marks that a tap handed the player off to the SDK, so the return to the game can be
        /// reported.
        /// </summary>
        private bool _tapButtonWithSuspend = false;

        void OnApplicationPause(bool pause)
        {
            // Only resume, when pause is false, is handled. Clearing the flag means one event is
            // sent per tap.
            if (!pause)
            {
                if (_tapButtonWithSuspend)
                {
                    _tapButtonWithSuspend = false;
                    Env.gameAnalytics.NAV__NAVIGATION(Analytics.Calculator.GetOriginNavigation());
                }
            }
        }
        public void SetHelpShiftNotification()
        {
        }

        protected override void OnActivate()
		{
            base.OnActivate();

            this.HelpShiftBadge.SetActive(false);
            this.HelpShiftBadgeLabel.gameObject.SetActive(false);   

            // These child paths must exist; otherwise Find returns null and GetComponent cannot be
            // called on the result.
            var customerCareTransform = this.transform.Find("AnchorCenter/ButtonCustomerCare/LabelAbout");
            var customerCareLabel = customerCareTransform.GetComponent<UILabel>();
            customerCareLabel.text = AGlucnUtils.GetString("glucn_menu_help_title");

            var privacyTermsTransform = this.transform.Find("AnchorCenter/ButtonPrivacyTerms/LabelPrivacyTerms");
            var privacyTermsLabel = privacyTermsTransform.GetComponent<UILabel>();
            privacyTermsLabel.text = AGlucnUtils.GetString("glucn_menu_gift_context");

            switch(AGlucnTools.Settings.GetChannel())
            {
                case GlucnChannelType.kCM:
                case GlucnChannelType.kCT:
                case GlucnChannelType.kCM2:
                {
                    var forumsTransform = this.transform.Find("AnchorCenter/ButtonForums/LabelContactSupport");
                    var forumsLabel = forumsTransform.GetComponent<UILabel>();
                    forumsLabel.text = AGlucnUtils.GetString("glucn_menu_exitgame_context");

                    var licensesTransform = this.transform.Find("AnchorCenter/ButtonLicenses/LabelLicenses");
                    var licensesLabel = licensesTransform.GetComponent<UILabel>();
                    licensesLabel.text = AGlucnUtils.GetString("glucn_menu_moregames_context");
                }
                    break;
                default:
                    // On other channels the forums and licenses buttons are removed, so their tap
                    // handlers cannot be reached there.
                    AGlucnUtils.TryDestroyObject(transform, "AnchorCenter/ButtonForums");
                    AGlucnUtils.TryDestroyObject(transform, "AnchorCenter/ButtonLicenses");
                    break;
            }
		}
	}
}
