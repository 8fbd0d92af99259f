// The maker's action sequencing: finishes on the next frame.
using UnityEngine;

public class ActionWait1Frame : GameAction
{
	int startFrame;

	public override void Start()
	{
		base.Start();
		startFrame = Time.frameCount;
	}

	internal protected override void Tick()
	{
		if (Time.frameCount != startFrame)
		{
			Finish();
		}
	}
}
