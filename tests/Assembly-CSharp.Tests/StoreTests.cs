using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Zenmetor.ContractKiller3;
using Zenmetor.ContractKiller3.Game.Server;
using Zenmetor.ContractKiller3.Model;

namespace AssemblyCSharp.Tests
{
	// The store, bank and offers, by taps from the landing screen.
	public class StoreTests
	{
		private static InventoryData Inventory
		{
			get { return Env.play.rules.gameState.Inventory; }
		}

		// A saved player past the tutorial, the initial state changed by the test.
		private static void StartPlayer(Action<GameState> change)
		{
			GameRun.NewFolder();
			GameState state = GameStateFactory.CreateInitial(ReferenceDataTests.LoadShipped());
			state.TutorialData.SetCurrentStep(TutorialData.Step.Completed);
			change(state);
			GameRun.Save(state);
			Restart();
		}

		private static void Restart()
		{
			GameRun.Start();
			GameRun.RunUntil(() => ScreensManager.Instance != null && ScreensManager.Instance.GetCurrentScreen() is LandingScreen);
		}

		private static BaseScreen Screen
		{
			get { return ScreensManager.Instance.GetCurrentScreen(); }
		}

		// The store tab, then the category's tile.
		private static StoreScreen OpenCategory(string tile)
		{
			GameRun.Tap("1. ButtonStore");
			GameRun.Tap(tile + "/CategoryPlate");
			return (StoreScreen)Screen;
		}

		private static void TapPlate(StoreScreen store, string storeItemId)
		{
			GameRun.Tap(store.Grid.GetComponentsInChildren<BaseItemPlate>().First(p => p.Item.id == storeItemId));
		}

		// A buy button takes taps from the frame after it is set up.
		private static void TapBuy(Component owner, CountableItem.Type currency)
		{
			GameRun.RunFrames(1);
			GameRun.Tap(owner.GetComponentsInChildren<StoreBuyButton>().First(b => b.Currency == currency));
			GameRun.RunFrames(2);
		}

		private static T Dialog<T>() where T : Component
		{
			return UnityEngine.Object.FindObjectsOfType<T>().LastOrDefault();
		}

		private static string[] Values(StoreScreen store)
		{
			return ((StoreScreenContentWeapon)store.Contents[0]).Parameters.Select(p => p.ValueLabel.nonLocalizedText).ToArray();
		}

		// The category's title stays on the top board; a sidearm shows its own four parameters, not the ones of the weapon shown before.
		[Fact]
		public void ACategoryListsItsItemsWithTheirLockStateAndTheSelectedWeaponsParameters()
		{
			GameRun.StartSavedPlayer();
			StoreScreen store = OpenCategory("Energy");
			Assert.Equal(Zenmetor.Localization.Strings.GetString("LID_CAT_ENERGY"), ScreensManager.Instance.TopBoard.Title.nonLocalizedText);
			BaseItemPlate tesla = store.Grid.GetComponentsInChildren<BaseItemPlate>().Single();
			Assert.True(tesla.Badge.activeSelf);
			Assert.Equal(Zenmetor.Localization.Strings.GetString("LID_BADGE_NEW"), tesla.BadgeLabel.nonLocalizedText);

			GameRun.Tap("ButtonBack");
			GameRun.Tap("Sidearms/CategoryPlate");
			WeaponItemPlate[] plates = store.Grid.GetComponentsInChildren<WeaponItemPlate>();
			Assert.Equal(new[] { "si_w_pistol_01", "si_w_rifle_01", "si_w_smg_01" }, plates.Select(p => p.Item.id).ToArray());
			Assert.Equal(new[] { false, true, true }, plates.Select(p => p.Locked.activeSelf).ToArray());
			Assert.Equal(new[] { "15", "3", "12", "1.5" }, Values(store));
			TapPlate(store, "si_w_smg_01");
			Assert.Equal(new[] { "8", "12", "40", "1.6" }, Values(store));
		}

		[Fact]
		public void AWeaponIsBoughtWithSoftCurrencyAndAnotherWithHardCurrencyEachOwnedAndEquipped()
		{
			StartPlayer(s => s.Inventory.AddHardCurrency(60));
			StoreScreen store = OpenCategory("Assault");
			TapPlate(store, "si_w_assault_02");
			TapBuy(store.Contents[0], CountableItem.Type.sc);
			Assert.Equal(1000 - 600, Env.play.rules.SoftCurrency);
			GameRun.RunFrames(60);
			Assert.Equal((1000 - 600).ToString("n0"), ScreensManager.Instance.TopBoard.SoftCurrencyLabel.nonLocalizedText);

			GameRun.Tap("ButtonBack");
			GameRun.Tap("Energy/CategoryPlate");
			TapBuy(store.Contents[0], CountableItem.Type.hc);
			Assert.Equal(80 - 80, Env.play.rules.HardCurrency);

			Restart();
			Assert.Equal(1000 - 600, Env.play.rules.SoftCurrency);
			Assert.Equal(0, Env.play.rules.HardCurrency);
			Assert.Equal(new[] { "w_assault_02", "w_sniper_01", "w_tesla_01" }, Inventory.GetEquippedWeaponIds().OrderBy(w => w).ToArray());
		}

		[Fact]
		public void ShortOfSoftCurrencyTheConversionDialogBuysForTheConvertedHardCurrency()
		{
			StartPlayer(s => s.Inventory.ConsumeSoftCurrency(500));
			StoreScreen store = OpenCategory("Assault");
			TapPlate(store, "si_w_assault_02");
			TapBuy(store.Contents[0], CountableItem.Type.sc);
			GameRun.Tap("CurrencyConversionDialog/CloseButton");
			Assert.Equal(500, Env.play.rules.SoftCurrency);
			Assert.False(Inventory.HasWeapon("w_assault_02"));

			TapBuy(store.Contents[0], CountableItem.Type.sc);
			Assert.Equal("1", Dialog<CurrencyConversionDialog>().PriceLabel.nonLocalizedText);
			GameRun.Tap("CurrencyConversionDialog/ButtonConvert");

			Restart();
			Assert.Equal(0, Env.play.rules.SoftCurrency);
			Assert.Equal(19, Env.play.rules.HardCurrency);
			Assert.True(Inventory.HasWeapon("w_assault_02"));
		}

		// Short of hard currency, whether for the price or for the conversion, the bank opens and nothing is bought.
		[Fact]
		public void ShortOfHardCurrencyTheBankOpensAndNothingIsBought()
		{
			StartPlayer(s => { s.Inventory.ConsumeSoftCurrency(800); s.Inventory.ConsumeHardCurrency(20); });
			StoreScreen store = OpenCategory("Sidearms");
			TapBuy(store.Contents[0], CountableItem.Type.sc);
			GameRun.Tap("CurrencyConversionDialog/ButtonConvert");
			Assert.NotNull(Dialog<BankDialog>());
			GameRun.Tap("BankDialog/CloseButton");
			Assert.Null(Dialog<BankDialog>());

			GameRun.Tap("ButtonBack");
			GameRun.Tap("Energy/CategoryPlate");
			TapBuy(store.Contents[0], CountableItem.Type.hc);
			Assert.NotNull(Dialog<BankDialog>());
			Assert.Null(Dialog<CurrencyConversionDialog>());

			Restart();
			Assert.Equal(200, Env.play.rules.SoftCurrency);
			Assert.Equal(0, Env.play.rules.HardCurrency);
			Assert.False(Inventory.HasWeapon("w_pistol_01"));
			Assert.False(Inventory.HasWeapon("w_tesla_01"));
		}

		private static BigItemPlate[] EquipmentPlates()
		{
			GameRun.RunUntil(() => ((BigPlatesStoreScreen)Screen).ItemsCenterer.GetComponentsInChildren<BigItemPlate>().Length > 0 && ScreensManager.Instance.IsSwitchEnabled);
			GameRun.RunFrames(30);
			return ((BigPlatesStoreScreen)Screen).ItemsCenterer.GetComponentsInChildren<BigItemPlate>();
		}

		// The equipment store opens on its first tab (knives); the armor and medkit tabs sell theirs (an open price shows no lock text nor old
		// price, a level-locked one its level); after a buy each medkit plate shows the new count.
		[Fact]
		public void ArmorAndAMedkitPackAreBoughtFromTheEquipmentStore()
		{
			GameRun.StartSavedPlayer();
			int medkits = Inventory.GetCountableItemCount("medkit");
			GameRun.Tap("1. ButtonStore");
			GameRun.Tap("Equipment");
			Assert.Equal(new[] { "LID_KNIFE" }, EquipmentPlates().Select(p => p.NameLabel.nonLocalizedText).ToArray());

			GameRun.Tap("Armor");
			BigItemPlate[] plates = EquipmentPlates();
			Assert.Equal(new[] { "LID_ARMOR_LIGHT", "LID_ARMOR_HEAVY" }, plates.Select(p => p.NameLabel.nonLocalizedText).ToArray());
			StoreBuyButton open = plates[0].GetComponentInChildren<StoreBuyButton>(), locked = plates[1].GetComponentInChildren<StoreBuyButton>();
			Assert.False(open.LockedLabel.gameObject.activeInHierarchy);
			Assert.False(open.OldCurrencyAmountLabel.gameObject.activeInHierarchy);
			Assert.True(locked.LockedLabel.gameObject.activeInHierarchy);
			Assert.Equal(Zenmetor.Localization.Strings.GetStringFormat("LID_LOCK_LEVEL", 2), locked.LockedLabel.nonLocalizedText);
			TapBuy(plates[0], CountableItem.Type.sc);
			Assert.True(plates[0].Owned.activeSelf);

			GameRun.Tap("Medkits");
			BigItemPlate[] medkitPlates = EquipmentPlates();
			TapBuy(medkitPlates[1], CountableItem.Type.hc);
			Assert.All(medkitPlates, p => Assert.Equal((medkits + 5).ToString(), p.AmountLabel.nonLocalizedText));

			Restart();
			Assert.True(Inventory.HasArmor("armor_light"));
			Assert.Equal(1000 - 400, Env.play.rules.SoftCurrency);
			Assert.Equal(medkits + 5, Inventory.GetCountableItemCount("medkit"));
			Assert.Equal(20 - 8, Env.play.rules.HardCurrency);
		}

		[Fact]
		public void AnItemPackGrantsEveryItemOfThePack()
		{
			StartPlayer(s => s.Inventory.AddHardCurrency(40));
			int medkits = Inventory.GetCountableItemCount("medkit");
			int frags = Inventory.GetCountableItemCount("frag_grenade");
			StoreScreen store = OpenCategory("Deals");
			TapBuy(store.Contents[2], CountableItem.Type.hc);

			Restart();
			Assert.Equal(60 - 50, Env.play.rules.HardCurrency);
			Assert.True(Inventory.HasWeapon("w_heavy_01"));
			Assert.Equal(medkits + 5, Inventory.GetCountableItemCount("medkit"));
			Assert.Equal(frags + 3, Inventory.GetCountableItemCount("frag_grenade"));
		}

		private static int Won(int rocketsBefore)
		{
			return new[] { "w_pistol_01", "w_smg_01", "w_rifle_01" }.Count(w => Inventory.HasWeapon(w)) + (Inventory.GetCountableItemCount("law_rocket") - rocketsBefore) / 2;
		}

		// A spin waits for the player's claim and stop taps; the buy button is back when it is over.
		private static void Spin(StoreScreenContentMysteryBox box)
		{
			TapBuy(box, CountableItem.Type.hc);
			GameRun.RunUntil(() => box.ClaimButton.activeSelf, 5000);
			GameRun.Tap("MysteryBox/ButtonClaim");
			GameRun.RunUntil(() => box.StopButton.activeSelf, 5000);
			GameRun.Tap("MysteryBox/ButtonStop");
			GameRun.RunUntil(() => ScreensManager.Instance.IsSwitchEnabled, 5000);
		}

		[Fact]
		public void AMysteryBoxIsBoughtAndSpunTwiceGrantingOneItemEachSpin()
		{
			StartPlayer(s => s.Inventory.AddHardCurrency(40));
			int rockets = Inventory.GetCountableItemCount("law_rocket");
			StoreScreenContentMysteryBox box = (StoreScreenContentMysteryBox)OpenCategory("Mystery").Contents[1];
			Spin(box);
			Assert.Equal(1, Won(rockets));
			Assert.Equal(60 - 25, Env.play.rules.HardCurrency);

			Spin(box);
			Assert.Equal(2, Won(rockets));
			Restart();
			Assert.Equal(60 - 50, Env.play.rules.HardCurrency);
			Assert.Equal(2, Won(rockets));
		}

		[Fact]
		public void AMysteryBoxDrawsOnlyItemsThePlayerCanStillGet()
		{
			StartPlayer(s =>
			{
				s.Inventory.AddHardCurrency(40);
				s.Inventory.AddWeapon("w_pistol_01");
				s.Inventory.AddWeapon("w_smg_01");
				s.Inventory.AddWeapon("w_rifle_01");
			});
			int rockets = Inventory.GetCountableItemCount("law_rocket");
			Spin((StoreScreenContentMysteryBox)OpenCategory("Mystery").Contents[1]);
			Assert.Equal(rockets + 2, Inventory.GetCountableItemCount("law_rocket"));
		}

		// Equipping replaces the equipped weapon of the same type only; the landing screen shows it.
		[Fact]
		public void EquippingAnOwnedWeaponReplacesTheEquippedOneOfItsTypeOnTheLandingScreen()
		{
			StartPlayer(s => s.Inventory.AddWeapon("w_assault_02"));
			StoreScreen store = OpenCategory("Assault");
			TapPlate(store, "si_w_assault_02");
			GameRun.Tap("Weapon/ButtonEquip");
			StoreScreenContentWeapon content = (StoreScreenContentWeapon)store.Contents[0];
			Assert.True(content.EquippedPlate.activeSelf);
			Assert.False(content.EquipButton.activeSelf);

			GameRun.Tap("ButtonBack");
			GameRun.Tap("0. ButtonHome");
			LandingScreen landing = (LandingScreen)Screen;
			Assert.Equal(Zenmetor.Localization.Strings.GetString("LID_W_ASSAULT_02"), ((WeaponPlate)landing.GetPlateForType(WeaponType.Assault)).NameLabel.nonLocalizedText);
			Restart();
			Assert.Equal(new[] { "w_assault_02", "w_sniper_01" }, Inventory.GetEquippedWeaponIds().OrderBy(w => w).ToArray());
		}

		// Each pack shows its price (the channel's); the billing stand-in answers unpaid: the player is told and gets nothing; only a paid answer grants the pack's hard currency.
		[Fact]
		public void TheBankListsTheHardCurrencyPacksAndOnlyAPaidPurchaseGrantsOne()
		{
			GameRun.StartSavedPlayer();
			GameRun.Tap("ButtonBank");
			BankDialog bank = Dialog<BankDialog>();
			GameRun.RunUntil(() => bank.Grid.GetComponentsInChildren<BankPlate>().Length > 0);
			BankPlate[] plates = bank.Grid.GetComponentsInChildren<BankPlate>();
			Assert.Equal(new[] { "100", "550" }, plates.Select(p => p.HardCurrencyLabel.nonLocalizedText).ToArray());
			Assert.Equal(new[] { "6glucn_rmb", "30glucn_rmb" }, plates.Select(p => p.PriceLabel.nonLocalizedText).ToArray());

			GameRun.Tap(plates[1]);
			Assert.Equal(Zenmetor.Localization.Strings.GetString("LID_CANCELLED_TRANSACTION_TITLE"), Dialog<StandardDialog>().Title.nonLocalizedText);
			Assert.Equal(20, Env.play.rules.HardCurrency);
			GameRun.Tap("StandardDialog/OkGroup/ButtonOK");

			AGlucnTools.IAP.TestAnswerNextPurchasePaid();
			GameRun.Tap(plates[1]);
			Assert.Equal(20 + 550, Env.play.rules.HardCurrency);
			GameRun.Tap("IAPPurchaisedDialog/ButtonOK");
			Restart();
			Assert.Equal(20 + 550, Env.play.rules.HardCurrency);
			Assert.Equal(1, Env.play.rules.gameState.PlayerData.IAPsPurchased);
		}

		// The landing screen announces the offer once with its time left; OK opens the store on its packs.
		[Fact]
		public void ALimitedTimeOfferIsAnnouncedOnceAndItsPackBoughtFromTheStore()
		{
			StartPlayer(s =>
			{
				s.PlayerData.Experience = 300;
				s.Inventory.AddHardCurrency(40);
				s.WatchdogItems.Add(new WatchdogItem { Id = "lto_level_3", ExpirationTime = DateTime.UtcNow.AddHours(47).AddMinutes(30) });
			});
			Assert.Matches("^47:2[0-9]:[0-5][0-9]$", Dialog<LimitedTimeOfferDialog>().DurationLabel.nonLocalizedText);

			GameRun.Tap("LimitedTimeOfferDialog/ButtonOK");
			StoreScreen store = (StoreScreen)Screen;
			Assert.Equal(new[] { "pack_starter", "pack_soldier" }, store.Grid.GetComponentsInChildren<BaseItemPlate>().Select(p => p.Item.id).ToArray());
			TapBuy(store.Contents[2], CountableItem.Type.hc);
			Assert.True(Inventory.HasWeapon("w_heavy_01"));

			Restart();
			Assert.Null(Dialog<LimitedTimeOfferDialog>());
			Assert.Equal(60 - 50, Env.play.rules.HardCurrency);
			Assert.True(Inventory.HasWeapon("w_heavy_01"));
		}

		// Back on the menu after the offer's mission, a one-time offer for a weapon the player lacks shows once; its buy button buys and equips it.
		[Fact]
		public void AOneTimeOfferAfterItsMissionSellsItsWeaponOnce()
		{
			StartPlayer(s => { s.LastPlayedMissionID = "m_006"; s.Inventory.AddHardCurrency(80); });
			OneTimeOfferDialogItem offer = Dialog<OneTimeOfferDialogItem>();
			Assert.True(offer.Trial.activeSelf);
			TapBuy(offer.Plate, CountableItem.Type.hc);

			Assert.Null(Dialog<OneTimeOfferDialogItem>());
			Assert.True(Inventory.IsItemEquipped("w_tesla_01"));
			Restart();
			Assert.Null(Dialog<OneTimeOfferDialogItem>());
			Assert.Equal(20, Env.play.rules.HardCurrency);
			Assert.True(Inventory.HasWeapon("w_tesla_01"));
		}

		// The offline server sells only at the store price, above the level lock, with enough currency or an accepted conversion.
		[Fact]
		public void TheServerRefusesAWrongPriceALockedLevelOrTooLittleCurrency()
		{
			StartPlayer(s => s.Inventory.ConsumeSoftCurrency(900));
			StoreItemRef knives = Env.play.reference.Get<StoreItemRef>("si_knife_5");
			StoreItemRef emps = Env.play.reference.Get<StoreItemRef>("si_emp_3");
			int knifeCount = Inventory.GetCountableItemCount("knife");
			Env.play.BuyCountable(knives, CountableItem.Type.sc, 100, false, true);
			Env.play.BuyCountable(knives, CountableItem.Type.sc, 150, false, true);
			Assert.Equal(knifeCount, Inventory.GetCountableItemCount("knife"));
			Assert.Equal(100, Env.play.rules.SoftCurrency);

			Env.play.BuyCountable(knives, CountableItem.Type.sc, 150, true, true);
			Assert.Equal(knifeCount + 5, Inventory.GetCountableItemCount("knife"));
			Assert.Equal(0, Env.play.rules.SoftCurrency);
			Assert.Equal(19, Env.play.rules.HardCurrency);

			Env.play.BuyCountable(emps, CountableItem.Type.sc, 300, true, true);
			Assert.Equal(0, Inventory.GetCountableItemCount("emp_grenade"));
			Env.play.rules.AddExperience(100, Env.serverTime.UtcNow);
			Env.play.BuyCountable(emps, CountableItem.Type.sc, 300, true, true);
			Restart();
			Assert.Equal(3, Inventory.GetCountableItemCount("emp_grenade"));
			// the level 2 reward (200 SC, 5 HC) pays 200 SC of the price, 1 HC converts the rest
			Assert.Equal(0, Env.play.rules.SoftCurrency);
			Assert.Equal(19 + 5 - 1, Env.play.rules.HardCurrency);
		}

		// The base unit set is bought only online (Env.CheckOnlineRestart): offline the player is told and nothing changes.
		[Fact]
		public void BuyingABaseUnitSetOfflineShowsTheNetworkErrorAndChangesNothing()
		{
			StartPlayer(s => { s.PlayerData.Experience = 100; s.Inventory.AddHardCurrency(130); });
			StoreItemRef set = Env.play.reference.Get<StoreItemRef>("si_base_units_02");
			Env.play.TryToBuy(set, CountableItem.Type.hc, 100, true, Env.play.BuyBaseUnitSet);

			Assert.NotNull(Dialog<NetworkErrorDialog>());
			Assert.Equal(150, Env.play.rules.HardCurrency);
			Assert.True(Inventory.CanBaseUnitSetBeAdded("base_units_02"));
		}
	}
}
