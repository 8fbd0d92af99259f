using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using Zenmetor.ContractKiller3;
using Zenmetor.ContractKiller3.Game.Server;

namespace AssemblyCSharp.Tests
{
	// Issue 9: the onboarding tutorial and the contextual tutorials.
	public class TutorialTests
	{
		[Fact]
		public void NewPlayerBootsIntoTheFirstTutorialMission()
		{
			GameRun.NewFolder();
			GameRun.Start();
			GameRun.RunUntil(() => GameplayController.Present && SavedStep() == "Mission_001");

			Assert.Equal("m_001", PrototypeGame.Mission.Ref.id);
			Assert.Equal(TutorialData.Step.Mission_001, Env.tutorial.SavedStep);
			Settle();
		}

		// The offline server saves a tutorial step a second later: let it land in this test's folder.
		private static void Settle()
		{
			GameRun.RunFrames(60);
		}

		// The tutorial step in the offline server's save file.
		private static string SavedStep()
		{
			string path = Path.Combine(Application.persistentDataPath, "offline_progress.json");
			if (!File.Exists(path))
				return null;
			Match m = Regex.Match(File.ReadAllText(path), "\"CurrentStep\"\\s*:\\s*\"(\\w+)\"");
			return m.Success ? m.Groups[1].Value : null;
		}
	}
}
