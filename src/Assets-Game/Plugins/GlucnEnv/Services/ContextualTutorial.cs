using System;
using System.Collections.Generic;
using System.Linq;
using Zenmetor.ContractKiller3;

namespace Services
{
	// The in-mission contextual tutorials (medkit, tesla, zoom, grenade, rocketeer): one may be active at a time.
	public class ContextualTutorial : Service
	{
		private readonly List<ContextualTutorialStep> _steps = new List<ContextualTutorialStep>();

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
			foreach (ContextualTutorialStep step in _steps)
			{
				if (step.isTutorialActive)
					step.StopTutorialSequence();
			}
			_steps.Clear();
			base.ShutDown();
		}

		public ContextualTutorialStep GetActiveTutorial()
		{
			return _steps.FirstOrDefault(s => s.isTutorialActive);
		}
	}
}
