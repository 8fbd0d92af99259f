// The maker's action sequencing: finishes after a delay in real (unscaled) seconds.
using UnityEngine;

public class ActionDelayRealtimeSec : GameAction
{
	readonly float seconds;
	float startTime;

	public ActionDelayRealtimeSec(float seconds)
	{
		this.seconds = seconds;
	}

	public override void Start()
	{
		base.Start();
		startTime = Time.realtimeSinceStartup;
		Tick();
	}

	internal protected override void Tick()
	{
		if (actionState == ActionState.Started && Time.realtimeSinceStartup - startTime >= seconds)
		{
			Finish();
		}
	}
}
