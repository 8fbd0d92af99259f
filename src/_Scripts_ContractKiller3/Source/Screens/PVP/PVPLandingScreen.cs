using Zenmetor.Localization;
using Zenmetor.ContractKiller3.Model;
using Zenmetor.ContractKiller3.Game.Server;

namespace Zenmetor.ContractKiller3
{
	public class PVPLandingScreen : BaseScreen
	{
		public PVPPanel CommonPanel;
        public PVPEventPanel EventPanel;

		/// <summary>
		/// Gets the top panel title.
		/// </summary>
		/// <value>The top panel title.</value>
		public override string TopPanelTitle 
		{ 
			get { return Strings.LID_PVP_LANDING_SCREEN_TITLE; }
		}

		/// <summary>
		/// Gets the bottom board category.
		/// </summary>
		/// <value>The bottom board category.</value>
		public override BottomBoard.Category BottomBoardCategory 
		{ 
			get { return BottomBoard.Category.PVP; }
		}

		/// <summary>
		/// Show nickname dialog and load existing data after nickname generated/accepted
		/// </summary>
		void Start()
		{
			// The nickname dialog appears only until the nickname has been changed. InitPanels
			// runs as the dialog's callback, so panels are filled only after a nickname exists.
			if (!Env.play.rules.gameState.nicknameChanged)
			{
				// If an online restart is pending, return before creating the dialog.
				if(Env.CheckOnlineRestart())
					return;
				NicknameDialog.Create(InitPanels);
			}
		}

		/// <summary>
		/// Called when screen activated.
		/// </summary>
		protected override void OnActivate()
		{
            // Panels are re-initialised on every activation, so both Init methods must tolerate
            // repeated calls.
            InitPanels();
            EventPanel.OnActivate();

            //CMD_1414 check for new cva offer 
            Env.play.TryToShowCVAOffer();
		}

        protected override void OnDeactivate()
        {
            EventPanel.OnDeactivate();
        }
        
        void InitPanels()
        {
            CommonPanel.Init();
            EventPanel.Init();
        }
	}
}
