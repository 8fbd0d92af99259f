using System;
using System.IO;
using System.Text;
using UnityEngine;
using Xunit;
using Zenmetor.ContractKiller3;
using Zenmetor.ContractKiller3.Game.Server;
using Zenmetor.JSON;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AssemblyCSharp.Tests
{
	// Runs the game as the player does, in a fresh save folder: the first start loads the boot level
	// (EnvComponent → Env.Startup); Env is process-wide, so later starts go through the game's own Env.Restart().
	internal static class GameRun
	{
		private static bool _booted;

		// Saves the state as the offline server does, for the next start to load.
		public static void Save(GameState state)
		{
			StorageManager.Write("offline_progress.json", Encoding.UTF8.GetBytes(JSONCodec.Encode(state, true)));
		}

		public static void NewFolder()
		{
			string folder = Path.Combine(Path.GetTempPath(), "ck3-test-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			Environment.SetEnvironmentVariable("CK3_PERSISTENT_DATA_PATH", folder);
		}

		// Starts (or restarts) the game on the current folder and runs frames until it has started.
		public static void Start()
		{
			if (!_booted)
			{
				_booted = true;
				PlayerLoop.Reset();
				Program.RegisterLevels();
				PlayerLoop.LoadLevelNow(0);
			}
			else
			{
				Env.Restart();
			}
			RunUntil(() => Env.flags.Has(EnvFlags.GameStarted));
		}

		// A saved player past the tutorial, with the initial state of the data otherwise.
		public static void StartSavedPlayer()
		{
			NewFolder();
			GameState state = GameStateFactory.CreateInitial(ReferenceDataTests.LoadShipped());
			state.TutorialData.SetCurrentStep(TutorialData.Step.Completed);
			Save(state);
			Start();
			RunUntil(() => ScreensManager.Instance != null && ScreensManager.Instance.GetCurrentScreen() is LandingScreen);
		}

		// The new-battles dialog the start's offline mail opens over the landing (unread defenses), closed by its button.
		public static void CloseNewBattles()
		{
			RunUntil(() => Env.mailDispatcher.LastReceivedMailMessages != null);
			RunFrames(2);
			if (UnityEngine.Object.FindObjectOfType<NewBattleLogDialog>() != null)
			{
				Tap("NewBattleLogDialog/Button");
			}
		}

		public static void RunUntil(Func<bool> done, int maxFrames = 2000)
		{
			for (int i = 0; i < maxFrames && !done(); i++)
			{
				PlayerLoop.RunFrame(1f / 30f);
			}
			Assert.True(done(), "the game did not get there");
		}

		// A finger's tap on the object at the end of this path (names as in the views, "(Clone)" left out), the topmost
		// when several show: what NGUI's UICamera sends to the touched object. Then a frame runs.
		public static void Tap(string path)
		{
			GameObject found = Find(path);
			Assert.True(found != null, "nothing to tap at " + path);
			Tap(found);
		}

		public static void Tap(GameObject go)
		{
			Assert.True(go.activeInHierarchy, go.name + " is not shown");
			go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
			RunFrames(1);
		}

		public static void Tap(Component c)
		{
			Tap(c.gameObject);
		}

		// The shown object at the end of this path, the one made last when several are (null when none).
		public static GameObject Find(string path)
		{
			string[] parts = path.Split('/');
			GameObject found = null;
			foreach (GameObject go in UnityEngine.Object.FindObjectsOfType<GameObject>())
			{
				Transform t = go.transform;
				int i = parts.Length - 1;
				for (; i >= 0 && t != null && t.name.Replace("(Clone)", "") == parts[i]; i--)
				{
					t = t.parent;
				}
				if (i < 0)
				{
					found = go;
				}
			}
			return found;
		}

		public static void RunFrames(int frames)
		{
			for (int i = 0; i < frames; i++)
			{
				PlayerLoop.RunFrame(1f / 30f);
			}
		}
	}
}
