using System.Linq;
using Xunit;
using Zenmetor.ContractKiller3;
using Zenmetor.ContractKiller3.Game.Server;
using Zenmetor.ContractKiller3.Model;
using Zenmetor.JSON;

namespace AssemblyCSharp.Tests
{
	// Issue 4: the rules a loaded save rests on: version conversion and the client/server state comparison.
	public class GameStateTests
	{
		private static GameState PastTheTutorial(Reference reference, string version)
		{
			GameState state = GameStateFactory.CreateInitial(reference);
			state.TutorialData.SetCurrentStep(TutorialData.Step.Completed);
			state.version = version;
			state.gameSettingsData.BraggingEnabled = false;
			state.ActiveMissionID = "m_005";
			state.PlayerData.CompletedMissions_02.Add(new CompletedMissionData("m_005"));
			state.Inventory.AddArmor(new ArmorData { Id = "armor_light", SufferedDamage = 100f });
			state.Inventory.AddArmor(new ArmorData { Id = "armor_heavy", SufferedDamage = 10f });
			return state;
		}

		[Theory]
		[InlineData("0.3.0", true)]
		[InlineData("0.4.1", false)]
		[InlineData("1.0.1", false)]
		[InlineData("1.1.0", false)]
		public void AnOldSaveIsBroughtToTheNewestVersion(string version, bool tutorialMissionsRedone)
		{
			Reference reference = ReferenceDataTests.LoadShipped();

			GameState state = GameStateVersioning.ConvertToNewest(PastTheTutorial(reference, version), reference);

			Assert.Equal(GameStateVersioning.VERSION_1_1_0, state.version);
			Assert.Equal(version != GameStateVersioning.VERSION_1_1_0, state.gameSettingsData.BraggingEnabled);
			Assert.Equal(version != GameStateVersioning.VERSION_1_1_0, state.Inventory.GetArmor("armor_light") == null);
			Assert.NotNull(state.Inventory.GetArmor("armor_heavy"));
			Assert.Equal(tutorialMissionsRedone ? null : "m_005", state.ActiveMissionID);
			string[] completed = state.PlayerData.CompletedMissions_02.Select(m => m.Id).ToArray();
			Assert.Equal(tutorialMissionsRedone ? reference.Get<GameStateRef>("tutorial_missions").GetCompletedMissions().ToArray() : new[] { "m_005" }, completed);
		}

		[Fact]
		public void AnOldSaveStillInTheTutorialStartsOverAsANewPlayer()
		{
			Reference reference = ReferenceDataTests.LoadShipped();
			GameState state = PastTheTutorial(reference, GameStateVersioning.VERSION_1_0_0);
			state.TutorialData.SetCurrentStep(TutorialData.Step.Mission_002);
			state.Inventory.AddSoftCurrency(5000);

			state = GameStateVersioning.ConvertToNewest(state, reference);

			Assert.Equal(TutorialData.Step.Start, state.TutorialData.GetCurrentStep());
			Assert.Equal(reference.Get<GameStateRef>("initial").sc, state.Inventory.SoftCurrency);
			Assert.Equal(GameStateVersioning.VERSION_1_1_0, state.version);
		}

		[Fact]
		public void StatesThatDifferOnlyInOrderAndServerOwnedFieldsCompareEqual()
		{
			Reference reference = ReferenceDataTests.LoadShipped();
			GameState server = PastTheTutorial(reference, GameStateVersioning.VERSION_1_1_0);
			GameState client = JSONCodec.Decode<GameState>(JSONCodec.Encode(server, true));
			GameRun.NewFolder();
			client.Inventory.RemoveArmor("armor_light");
			client.Inventory.AddArmor(new ArmorData { Id = "armor_light", SufferedDamage = 100f });
			client.ActiveMissionID = "m_001";
			client.PlayerData.LastLeaderboardSync = client.PlayerData.LastLeaderboardSync.AddHours(-3);

			Assert.True(StateComparator.CompareStates(client, server));

			client.Inventory.AddHardCurrency(1);
			Assert.False(StateComparator.CompareStates(client, server));
		}
	}
}
