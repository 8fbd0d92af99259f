// The start: does the Unity player's part and no more.
using System;
using System.Diagnostics;
using System.Threading;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		int maxFrames = -1;
		if (args.Length >= 2 && args[0] == "--frames")
		{
			maxFrames = int.Parse(args[1]);
		}
		RegisterLevels();
		PlayerLoop.LoadLevelNow(0);
		Stopwatch clock = Stopwatch.StartNew();
		double last = 0.0;
		for (int frame = 0; !PlayerLoop.QuitRequested && frame != maxFrames; frame++)
		{
			int fps = Application.targetFrameRate > 0 ? Application.targetFrameRate : 30;
			double wait = last + 1.0 / fps - clock.Elapsed.TotalSeconds;
			if (wait > 0.0)
			{
				Thread.Sleep(TimeSpan.FromSeconds(wait));
			}
			double now = clock.Elapsed.TotalSeconds;
			PlayerLoop.RunFrame((float)(now - last));
			last = now;
		}
		return 0;
	}

	// The three scenes of the build: what each holds at its root.
	public static void RegisterLevels()
	{
		PlayerLoop.RegisterLevel(0, "Boot", delegate
		{
			new GameObject("Env", typeof(Zenmetor.ContractKiller3.EnvComponent));
		});
		PlayerLoop.RegisterLevel(1, "Menu", delegate
		{
			new GameObject("UI", typeof(Zenmetor.ContractKiller3.ScreensManager));
			new GameObject("Camera", typeof(Camera)).tag = "MainCamera";
		});
		PlayerLoop.RegisterLevel(2, "Game", delegate
		{
			new GameObject("Gameplay", typeof(GameplayController));
		});
	}
}
