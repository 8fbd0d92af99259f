using UnityEngine;
using Xunit;
using Zenmetor.ContractKiller3;
using Zenmetor.ContractKiller3.Game.Server;
using Zenmetor.ContractKiller3.Model;
using Zenmetor.UIAnimation;

namespace AssemblyCSharp.Tests
{
	// Issue 6: weapon and base upgrades, timed upgrades, supply and energy.
	public class UpgradeTests
	{
		// The screen's prefab moves its lock line with an animation named "change"; the blank prefab gets it here.
		static void GiveTheUpgradesPrefabItsLockLine()
		{
			GameObject prefab = (GameObject)Resources.Load("GUI/Menu/Prefabs/Screens/UpgradesScreen");
			prefab.GetComponent<UpgradesScreen>().LockLine.GetComponent<UIAnimationMoveAbsolute>().id = "change";
		}

		static UpgradesScreen OpenWeaponUpgrades(WeaponType type)
		{
			GiveTheUpgradesPrefabItsLockLine();
			LandingScreen landing = (LandingScreen)ScreensManager.Instance.GetCurrentScreen();
			landing.GetPlateForType(type).gameObject.SendMessage("OnClick", SendMessageOptions.RequireReceiver);
			GameRun.RunFrames(2);
			return (UpgradesScreen)ScreensManager.Instance.GetCurrentScreen();
		}

		[Fact]
		public void TappingAWeaponOpensItsTreeAndBuyingAnUpgradeRaisesItsPowerAndIsSaved()
		{
			GameRun.StartSavedPlayer();
			UpgradesScreen screen = OpenWeaponUpgrades(WeaponType.Assault);
			Assert.Equal("w_assault_01", screen.GetUpgradeableItemId());
			TreeNodePlate damage1 = screen.GetPlateForUpgradeId("wu_assault_01_damage_1");
			Assert.Equal(TreeNodePlateState.AVAILABLE, damage1.State);
			Assert.Equal(TreeNodePlateState.LOCKED, screen.GetPlateForUpgradeId("wu_assault_01_damage_2").State);
			int sc = Env.play.rules.gameState.Inventory.SoftCurrency;

			damage1.gameObject.SendMessage("OnClick", SendMessageOptions.RequireReceiver);
			screen.OnBuyButtonPressed(CountableItem.Type.sc, 200);
			GameRun.RunFrames(5);

			Assert.Equal(TreeNodePlateState.EARNED, damage1.State);
			Assert.Equal(TreeNodePlateState.AVAILABLE, screen.GetPlateForUpgradeId("wu_assault_01_damage_2").State);
			Assert.Equal(sc - 200, Env.play.rules.gameState.Inventory.SoftCurrency);
			Assert.Equal(10 + 5, Env.play.GetPower(Env.player.GetWeapon("w_assault_01")));
			GameRun.Start();
			Assert.True(Env.play.rules.gameState.Inventory.HasUpgrade("wu_assault_01_damage_1"));
			Assert.Equal(sc - 200, Env.play.rules.gameState.Inventory.SoftCurrency);
			Assert.Equal(10 + 5, Env.play.GetPower(Env.player.GetWeapon("w_assault_01")));
		}
	}
}
