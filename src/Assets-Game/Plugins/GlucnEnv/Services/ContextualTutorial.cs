using System;
using System.Collections.Generic;
using System.Linq;
using Zenmetor.ContractKiller3;
using Zenmetor.ContractKiller3.GameplayController;

namespace Services
{
	// The in-mission contextual tutorials (medkit, tesla, zoom, grenade, rocketeer): offered to each mission once the player
	// is placed in it, stopped when it ends; one may be active at a time.
	public class ContextualTutorial : Service
	{
		private readonly List<ContextualTutorialStep> _steps = new List<ContextualTutorialStep>();
		private MissionDescriptor _mission;

		public override void StartUp()
		{
			base.StartUp();
			foreach (Type type in typeof(ContextualTutorialStep).Assembly.GetTypes())
			{
				if (type.IsSubclassOf(typeof(ContextualTutorialStep)) && !type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null)
					_steps.Add((ContextualTutorialStep)Activator.CreateInstance(type));
			}
		}

		public override void ShutDown()
		{
			StopAll();
			_steps.Clear();
			base.ShutDown();
		}

		public override void Update()
		{
			base.Update();
			bool playing = GameplayController.isGameplayActive && PlayerController.Protagonist != null && PrototypeGame.Mission != null;
			if (playing && _mission != PrototypeGame.Mission)
			{
				StopAll();
				_mission = PrototypeGame.Mission;
				TutorialHUD hud = TutorialHUD.InMission();
				foreach (ContextualTutorialStep step in _steps)
					step.TryToActivate(PlayerController.Protagonist, hud);
			}
			else if (!playing && _mission != null)
			{
				_mission = null;
				StopAll();
			}
		}

		public ContextualTutorialStep GetActiveTutorial()
		{
			return _steps.FirstOrDefault(s => s.isTutorialActive);
		}

		private void StopAll()
		{
			foreach (ContextualTutorialStep step in _steps)
				step.StopTutorialSequence();
		}
	}
}
