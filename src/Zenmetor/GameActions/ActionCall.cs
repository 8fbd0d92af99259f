// The maker's action sequencing: calls a method and finishes.
using System;

public class ActionCall : GameAction
{
	readonly Action call;

	public ActionCall(Action call)
	{
		this.call = call;
	}

	public override void Start()
	{
		base.Start();
		if (call != null)
		{
			call();
		}
		Finish();
	}
}
