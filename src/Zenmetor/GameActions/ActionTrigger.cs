// The maker's action sequencing: finishes on the first frame its condition holds.
using System;

public class ActionTrigger : GameAction
{
	readonly Func<bool> condition;

	public ActionTrigger(Func<bool> condition)
	{
		this.condition = condition;
	}

	public override void Start()
	{
		base.Start();
		Tick();
	}

	internal protected override void Tick()
	{
		if (actionState == ActionState.Started && condition())
		{
			Finish();
		}
	}
}
