using UnityEngine;
using Zenmetor.ContractKiller3.Game.Server;
using Zenmetor.ContractKiller3.Model;

namespace Zenmetor.ContractKiller3
{
	// A mission step of the onboarding: a tutorial mission starts at once when no menu is loaded, else when Play is pressed
	// on its briefing; other missions are played from the map. Done once the mission is being played, or once it is won.
	// A step that starts in its mission (after the mission's own steps) gives the player the whole HUD back.
	public class TutorialStep_Mission : TutorialStep, TutorialPlayPressedOnBriefingMessage.ISubscriber, MessageGame.ISubscriber
	{
		private readonly string _missionParam;
		private readonly bool _untilWon;
		private bool _levelFinished;

		public TutorialStep_Mission(TutorialData.Step step, string missionParam, bool untilWon) : base(step)
		{
			_missionParam = missionParam;
			_untilWon = untilWon;
		}

		public string MissionId { get { return RefUtils.GetString(Env.play.reference, _missionParam); } }

		protected override void OnStart()
		{
			_levelFinished = false;
			GameMessenger.Get<TutorialPlayPressedOnBriefingMessage>().Subscribe(this);
			GameMessenger.Get<MessageGame>().Subscribe(this);
			if (IsPlaying())
				ShowAll();
			if (IsPlaying() || Env.play.rules.IsMissionCompleted(MissionId) || Application.loadedLevel != (int)Level.BootLevel)
				return;
			if (TutorialProps.MissionStartedByTutorial(MissionId))
			{
				StartMission();
			}
			else
			{
				ScreensManager.StartFrom<PVECampaignScreen>();
				LevelLoader.LoadMenu();
			}
		}

		protected override void OnFinish()
		{
			GameMessenger.Get<TutorialPlayPressedOnBriefingMessage>().Unsubscribe(this);
			GameMessenger.Get<MessageGame>().Unsubscribe(this);
		}

		protected override bool IsComplete()
		{
			bool won = Env.play.rules.IsMissionCompleted(MissionId);
			if (!_untilWon)
				return won || IsPlaying();
			return won && (_levelFinished || !global::GameplayController.Present);
		}

		public void OnTutorialPlayPressedOnBriefing()
		{
			if (!IsPlaying())
				StartMission();
		}

		public void OnGame(MessageGame.Type type)
		{
			if (type == MessageGame.Type.LevelFinished)
				_levelFinished = true;
		}

		private bool IsPlaying()
		{
			return global::GameplayController.Present && PrototypeGame.Mission != null && PrototypeGame.Mission.Ref != null && PrototypeGame.Mission.Ref.id == MissionId;
		}

		private void StartMission()
		{
			_levelFinished = false;
			PrototypeGame.Mission = MissionDescriptor.CreatePVE(Env.play.reference.Get<MissionRef>(MissionId));
			PrototypeGame.Start();
		}
	}
}
