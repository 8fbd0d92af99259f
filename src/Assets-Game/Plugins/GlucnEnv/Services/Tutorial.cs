using System;
using Zenmetor.ContractKiller3;
using Zenmetor.ContractKiller3.Game.Server;

namespace Services
{
	// The onboarding tutorial service: runs the step the saved TutorialData is at.
	public class Tutorial : Service
	{
		private TutorialStep _activeStep;

		public void Continue()
		{
			StopActiveStep();
			TutorialData.Step step = Env.play.rules.gameState.TutorialData.GetCurrentStep();
			LoadingLogger.Info("Tutorial.Continue at step " + step);
			Type type = typeof(TutorialStep).Assembly.GetType(typeof(TutorialStep).Namespace + ".TutorialStep_" + step);
			if (type == null || type.IsAbstract || !typeof(TutorialStep).IsAssignableFrom(type) || type.GetConstructor(Type.EmptyTypes) == null)
				return;
			_activeStep = (TutorialStep)Activator.CreateInstance(type);
			_activeStep.Prepare();
			_activeStep.Start();
		}

		public void Restart()
		{
			StopActiveStep();
		}

		public override void Update()
		{
			base.Update();
			if (_activeStep == null)
				return;
			_activeStep.Update();
			if (_activeStep != null && _activeStep.Completed())
				StopActiveStep();
		}

		public override void ShutDown()
		{
			StopActiveStep();
			base.ShutDown();
		}

		private void StopActiveStep()
		{
			TutorialStep step = _activeStep;
			_activeStep = null;
			if (step != null)
				step.Finish();
		}
	}
}
