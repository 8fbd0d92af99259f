// The maker's action sequencing: runs one of two actions, chosen by a condition when started.
using System;

public class ActionConditional : GameAction
{
	readonly Func<bool> condition;
	readonly GameAction onTrue;
	readonly GameAction onFalse;
	GameAction chosen;

	public ActionConditional(Func<bool> condition, GameAction onTrue, GameAction onFalse)
	{
		this.condition = condition;
		this.onTrue = onTrue;
		this.onFalse = onFalse;
	}

	public override void Start()
	{
		base.Start();
		chosen = condition() ? onTrue : onFalse;
		if (chosen == null)
		{
			Finish();
			return;
		}
		chosen.OnFinish += OnChosenFinish;
		chosen.Start();
	}

	void OnChosenFinish(GameAction action)
	{
		action.OnFinish -= OnChosenFinish;
		Finish();
	}

	internal protected override void Tick()
	{
		if (chosen != null && chosen.actionState == ActionState.Terminated)
		{
			Finish();
		}
	}

	public override void Terminate()
	{
		bool running = actionState == ActionState.Started;
		base.Terminate();
		if (running && chosen != null)
		{
			chosen.OnFinish -= OnChosenFinish;
			chosen.Terminate();
		}
	}
}
