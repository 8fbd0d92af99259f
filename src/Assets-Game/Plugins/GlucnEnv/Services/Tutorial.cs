using System;
using System.Collections.Generic;
using UnityEngine;
using Zenmetor.ContractKiller3;
using Zenmetor.ContractKiller3.Game.Server;
using Zenmetor.Localization;

namespace Services
{
	// The onboarding tutorial service: runs the sub-steps of the saved TutorialData step in order, then saves the next step.
	public class Tutorial : Service, ITutorialHUDProvider, ITutorialLocalizer
	{
		private readonly Queue<TutorialStep> _steps = new Queue<TutorialStep>();
		private TutorialStep _activeStep;
		private TutorialData.Step _savedStep;
		private bool _running;

		public TutorialData.Step SavedStep { get { return _savedStep; } }

		public TutorialStep ActiveStep { get { return _activeStep; } }

		// The overlay of the open menu screen, or the mission HUD's one.
		public TutorialHUD hud
		{
			get
			{
				if (ScreensManager.Instance != null && ScreensManager.Instance.GetCurrentScreen() != null)
					return ScreensManager.Instance.GetCurrentScreen().TutorialHUD;
				return TutorialHUD.InMission();
			}
		}

		public string Localize(string text)
		{
			return Strings.GetString(text);
		}

		public void Continue()
		{
			StopActiveStep();
			_savedStep = Env.play.rules.gameState.TutorialData.GetCurrentStep();
			LoadingLogger.Info("Tutorial.Continue at step " + _savedStep);
			foreach (TutorialStep step in CreateSteps(_savedStep))
				_steps.Enqueue(step);
			_running = true;
		}

		public void Restart()
		{
			StopActiveStep();
		}

		// One sub-step at a time: the next one starts on the update after the previous one completed.
		public override void Update()
		{
			base.Update();
			if (!_running)
				return;
			if (_activeStep == null)
			{
				StartNextStep();
				return;
			}
			_activeStep.Update();
			if (_activeStep.Completed())
			{
				TutorialStep done = _activeStep;
				_activeStep = null;
				done.Finish();
			}
		}

		public override void ShutDown()
		{
			StopActiveStep();
			base.ShutDown();
		}

		private void StartNextStep()
		{
			if (_steps.Count == 0)
			{
				SaveNextStep();
				return;
			}
			_activeStep = _steps.Dequeue();
			_activeStep.SetHUDProvider(this);
			_activeStep.Localize(this);
			_activeStep.Prepare();
			_activeStep.Start();
		}

		private void SaveNextStep()
		{
			TutorialData.Step next = NextStep(_savedStep);
			LoadingLogger.Info("Tutorial step " + _savedStep + " done, next " + next);
			Env.play.SetTutorialStep(next);
			if (Env.play.rules.gameState.TutorialData.InProgress())
			{
				Continue();
				return;
			}
			Env.ShutdownTutorial();
			if (ScreensManager.Instance != null)
			{
				hud.Arrow.Hide();
				hud.Message.Hide();
				ScreensManager.Instance.BottomBoard.UpdateLocks();
			}
			else if (Application.loadedLevel == (int)Level.BootLevel)
				LevelLoader.LoadMenu();
		}

		private void StopActiveStep()
		{
			TutorialStep step = _activeStep;
			_activeStep = null;
			_running = false;
			_steps.Clear();
			if (step != null)
				step.Finish();
		}

		// The saved step after this one: the next in order, passing over the seek-only (cheat) steps.
		public static TutorialData.Step NextStep(TutorialData.Step step)
		{
			TutorialData.Step next = step + 1;
			while (next == TutorialData.Step.Cheat_BeforePVP || next == TutorialData.Step.Cheat_All)
				next++;
			return next > TutorialData.Step.Completed ? TutorialData.Step.Completed : next;
		}

		// What the player goes through at a saved step; the mission steps play their tutorial mission.
		public static List<TutorialStep> CreateSteps(TutorialData.Step step)
		{
			List<TutorialStep> steps = new List<TutorialStep>();
			switch (step)
			{
				case TutorialData.Step.Mission_001:
				case TutorialData.Step.Mission_002:
				case TutorialData.Step.Mission_003:
				case TutorialData.Step.Mission_004:
					steps.Add(new TutorialStep_Mission(step, "tutorial_mission_" + step.ToString().Substring(8), true));
					break;
				case TutorialData.Step.Mission_005:
					steps.Add(new TutorialStep_Mission(step, "tutorial_mission_005", false));
					steps.Add(new TutorialStep_ChangeCoverRight02());
					steps.Add(new TutorialStep_ChangeCoverForward02());
					steps.Add(new TutorialStep_Mission(step, "tutorial_mission_005", true));
					break;
				case TutorialData.Step.Until_After_Mission_006:
					steps.Add(new TutorialStep_Mission(step, "tutorial_mission_006", true));
					break;
				case TutorialData.Step.After_Mission_001:
					steps.Add(new TutorialStep_After_Mission_001());
					steps.Add(new TutorialStep_BackFromStore());
					break;
				case TutorialData.Step.After_Mission_001_WithAssault:
					steps.Add(new TutorialStep_After_Mission_001_WithAssault());
					steps.Add(new TutorialStep_After_Mission_001_Finish());
					break;
				case TutorialData.Step.After_Mission_002:
					steps.Add(new TutorialStep_After_Mission_002());
					steps.Add(new TutorialStep_After_Mission_002_Finish());
					break;
				case TutorialData.Step.After_Mission_003:
					steps.Add(new TutorialStep_After_Mission_003());
					steps.Add(new TutorialStep_BackFromWeaponUpgrade());
					break;
				case TutorialData.Step.After_Mission_003_WithUpgrade:
					steps.Add(new TutorialStep_After_Mission_003_WithUpgrade());
					steps.Add(new TutorialStep_After_Mission_003_Finish());
					break;
				case TutorialData.Step.After_Mission_006:
					steps.Add(new TutorialStep_After_Mission_006());
					steps.Add(new TutorialStep_After_Mission_006_Finish());
					break;
				case TutorialData.Step.Cheat_BeforePVP:
					steps.Add(new TutorialStep_Cheat_BeforePVP());
					break;
				case TutorialData.Step.Base:
					steps.Add(new TutorialStep_Base_Map());
					steps.Add(new TutorialStep_Base_WaitForUpgradeScreen());
					steps.Add(new TutorialStep_Base_TapStat());
					steps.Add(new TutorialStep_Base_WaitForUpgradeBuy());
					break;
				case TutorialData.Step.BaseWithUpgrade:
					steps.Add(new TutorialStep_Base_MapWithUpgrade());
					break;
				case TutorialData.Step.Collect:
					steps.Add(new TutorialStep_Collect_Map());
					break;
				case TutorialData.Step.Cheat_All:
					steps.Add(new TutorialStep_Cheat_All());
					break;
			}
			return steps;
		}
	}
}
