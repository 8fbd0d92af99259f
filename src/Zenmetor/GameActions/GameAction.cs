// The maker's action sequencing: an action is started, runs across frames (ticked by GameActionRunner)
// and ends once, by Finish (OnFinish fires) or by Terminate.
using System;

public enum ActionState
{
	Created,
	Started,
	Finished,
	Terminated,
}

public class GameAction
{
	public event Action<GameAction> OnFinish;

	internal GameActionRunner runner;

	public ActionState actionState { get; protected set; }

	public virtual void Start()
	{
		actionState = ActionState.Started;
		GameActionRunner.Register(this);
	}

	internal protected virtual void Tick()
	{
	}

	protected void Finish()
	{
		if (actionState == ActionState.Finished || actionState == ActionState.Terminated)
		{
			return;
		}
		actionState = ActionState.Finished;
		Release();
		if (OnFinish != null)
		{
			OnFinish(this);
		}
	}

	public virtual void Terminate()
	{
		if (actionState == ActionState.Finished || actionState == ActionState.Terminated)
		{
			return;
		}
		actionState = ActionState.Terminated;
		Release();
	}

	protected virtual void Release()
	{
	}

	internal bool IsDone
	{
		get { return actionState == ActionState.Finished || actionState == ActionState.Terminated; }
	}
}
