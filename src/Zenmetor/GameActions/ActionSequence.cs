// The maker's action sequencing: runs its actions one after another; Terminate stops the current one.
using System.Collections.Generic;

public class ActionSequence : GameAction
{
	readonly List<GameAction> actions;
	int index;
	GameAction current;
	bool starting;

	public ActionSequence(params GameAction[] actions)
	{
		this.actions = new List<GameAction>(actions);
	}

	public ActionSequence(IEnumerable<GameAction> actions)
	{
		this.actions = new List<GameAction>(actions);
	}

	public override void Start()
	{
		base.Start();
		index = -1;
		Advance();
	}

	void Advance()
	{
		while (actionState == ActionState.Started)
		{
			index++;
			if (index >= actions.Count)
			{
				current = null;
				Finish();
				return;
			}
			current = actions[index];
			current.OnFinish += OnChildFinish;
			starting = true;
			current.Start();
			starting = false;
			if (!current.IsDone)
			{
				return;
			}
			current.OnFinish -= OnChildFinish;
		}
	}

	void OnChildFinish(GameAction child)
	{
		child.OnFinish -= OnChildFinish;
		if (!starting && child == current)
		{
			Advance();
		}
	}

	internal protected override void Tick()
	{
		if (current != null && current.actionState == ActionState.Terminated)
		{
			current.OnFinish -= OnChildFinish;
			Advance();
		}
	}

	public override void Terminate()
	{
		bool running = actionState == ActionState.Started;
		base.Terminate();
		if (running && current != null)
		{
			current.OnFinish -= OnChildFinish;
			current.Terminate();
		}
	}
}
