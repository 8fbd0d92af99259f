using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Zenmetor.ContractKiller3;
using Zenmetor.ContractKiller3.Game.Server;
using Zenmetor.ContractKiller3.Model;

namespace AssemblyCSharp.Tests
{
	// Issue 5: the store, bank and offers, from the screens a player taps through.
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
			GameRun.Start();
			GameRun.RunUntil(() => ScreensManager.Instance != null && ScreensManager.Instance.GetCurrentScreen() is LandingScreen);
		}

		private static void Restart()
		{
			GameRun.Start();
			GameRun.RunUntil(() => ScreensManager.Instance != null && ScreensManager.Instance.GetCurrentScreen() is LandingScreen);
		}

		// The store screen's prefab holds a content panel per kind of item (the blank stand-in prefab holds none).
		private static StoreScreen OpenStore(string categoryId)
		{
			ScreensManager.Instance.SwitchTo<StoreScreen>();
			StoreScreen store = (StoreScreen)ScreensManager.Instance.GetCurrentScreen();
			if (store.Contents == null || store.Contents.Length == 0)
			{
				StoreScreenContentWeapon weapon = store.transform.Find("Contents/Weapon").gameObject.GetComponent<StoreScreenContentWeapon>();
				weapon.Parameters = Enumerable.Range(0, 4).Select(i => weapon.transform.Find("Parameter" + i).gameObject.GetComponent<WeaponParameterPlate>()).ToList();
				store.Contents = new StoreScreenContent[]
				{
					weapon,
					store.transform.Find("Contents/MysteryBox").gameObject.GetComponent<StoreScreenContentMysteryBox>(),
					store.transform.Find("Contents/ItemPack").gameObject.GetComponent<StoreScreenContentItemPack>(),
				};
			}
			ScreensManager.Instance.SwitchTo<StoreScreen>(s => (s as StoreScreen).Init(categoryId, false));
			GameRun.RunFrames(2);
			return store;
		}

		private static void SelectItem(StoreScreen store, string storeItemId)
		{
			BaseItemPlate plate = store.Grid.GetComponentsInChildren<BaseItemPlate>(true).First(p => p.Item.id == storeItemId);
			plate.gameObject.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
			GameRun.RunFrames(2);
		}

		private static StoreBuyButton[] BuyButtons(Component owner)
		{
			return owner.GetComponentsInChildren<StoreBuyButton>(true);
		}

		private static void Tap(StoreBuyButton button)
		{
			GameRun.RunFrames(1);
			button.OnButtonClicked();
			GameRun.RunFrames(3);
		}

		private static T Dialog<T>() where T : Component
		{
			return UnityEngine.Object.FindObjectsOfType<T>().LastOrDefault();
		}

		[Fact]
		public void StoreTabListsTheCategoryItemsWithTheirLockState()
		{
			GameRun.StartSavedPlayer();
			BottomBoard board = ScreensManager.Instance.BottomBoard;
			board.TabControl.SelectItem(board.StoreButton, true);
			GameRun.RunFrames(3);
			StoreCategoriesScreen categories = (StoreCategoriesScreen)ScreensManager.Instance.GetCurrentScreen();
			CategoryPlate sidearms = categories.transform.Find("Sidearms").gameObject.GetComponent<CategoryPlate>();
			sidearms.CategoryId = "weapons_sidearms";
			sidearms.OnActivate();
			sidearms.GetComponentInChildren<CategoryPlateVisual>().gameObject.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
			GameRun.RunFrames(3);

			StoreScreen store = (StoreScreen)ScreensManager.Instance.GetCurrentScreen();
			WeaponItemPlate[] plates = store.Grid.GetComponentsInChildren<WeaponItemPlate>(true);
			Assert.Equal(new[] { "si_w_pistol_01", "si_w_rifle_01", "si_w_smg_01" }, plates.Select(p => p.Item.id).ToArray());
			Assert.Equal(new[] { false, true, true }, plates.Select(p => p.Locked.activeSelf).ToArray());
			Assert.Equal(new[] { false, false, false }, plates.Select(p => p.Badge.activeSelf).ToArray());

			StoreScreen energy = OpenStore("weapons_energy");
			BaseItemPlate tesla = energy.Grid.GetComponentsInChildren<BaseItemPlate>(true).Single();
			Assert.True(tesla.Badge.activeSelf);
			Assert.Equal(Zenmetor.Localization.Strings.GetString("LID_BADGE_NEW"), tesla.BadgeLabel.nonLocalizedText);
		}

		[Fact]
		public void BuyingAWeaponWithSoftCurrencyTakesThePriceOwnsAndEquipsIt()
		{
			GameRun.StartSavedPlayer();
			int sc = Env.play.rules.SoftCurrency;
			StoreScreen store = OpenStore("weapons_assault");
			SelectItem(store, "si_w_assault_02");
			Tap(BuyButtons(store.Contents[0]).Single());

			Assert.Equal(sc - 600, Env.play.rules.SoftCurrency);
			GameRun.RunFrames(60);
			Assert.Equal((sc - 600).ToString("n0"), ScreensManager.Instance.TopBoard.SoftCurrencyLabel.nonLocalizedText);
			Restart();
			Assert.Equal(sc - 600, Env.play.rules.SoftCurrency);
			Assert.True(Inventory.HasWeapon("w_assault_02"));
			Assert.True(Inventory.IsItemEquipped("w_assault_02"));
		}

		[Fact]
		public void ShortOfSoftCurrencyTheConversionDialogBuysForTheConvertedHardCurrency()
		{
			StartPlayer(s => s.Inventory.ConsumeSoftCurrency(500));
			StoreScreen store = OpenStore("weapons_assault");
			SelectItem(store, "si_w_assault_02");
			Tap(BuyButtons(store.Contents[0]).Single());
			Dialog<CurrencyConversionDialog>().OnCloseTapped();
			GameRun.RunFrames(2);
			Assert.Equal(500, Env.play.rules.SoftCurrency);
			Assert.False(Inventory.HasWeapon("w_assault_02"));

			Tap(BuyButtons(store.Contents[0]).Single());
			CurrencyConversionDialog conversion = Dialog<CurrencyConversionDialog>();
			Assert.Equal("1", conversion.PriceLabel.nonLocalizedText);
			conversion.OnConvertTapped();
			GameRun.RunFrames(2);

			Restart();
			Assert.Equal(0, Env.play.rules.SoftCurrency);
			Assert.Equal(19, Env.play.rules.HardCurrency);
			Assert.True(Inventory.HasWeapon("w_assault_02"));
		}

		[Fact]
		public void ShortOfHardCurrencyWithNoConversionTheBankOpensAndNothingIsBought()
		{
			GameRun.StartSavedPlayer();
			StoreScreen store = OpenStore("weapons_energy");
			Tap(BuyButtons(store.Contents[0]).Single());

			Assert.NotNull(Dialog<BankDialog>());
			Assert.Null(Dialog<CurrencyConversionDialog>());
			Assert.Equal(20, Env.play.rules.HardCurrency);
			Assert.False(Inventory.HasWeapon("w_tesla_01"));
		}

		private static BigPlatesStoreScreen OpenEquipment(string categoryId)
		{
			ScreensManager.Instance.BottomBoard.TabControl.SelectItem(ScreensManager.Instance.BottomBoard.StoreButton, true);
			GameRun.RunFrames(3);
			StoreCategoriesScreen categories = (StoreCategoriesScreen)ScreensManager.Instance.GetCurrentScreen();
			categories.EquipmentPlate.gameObject.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
			GameRun.RunFrames(3);
			BigPlatesStoreScreen equipment = (BigPlatesStoreScreen)ScreensManager.Instance.GetCurrentScreen();
			NGUIControlsLibrary.TabButton tab = equipment.CategoriesControl.transform.Find(categoryId).gameObject.GetComponent<NGUIControlsLibrary.TabButton>();
			tab.GetComponent<EquipmentCategoryPlate>().CategoryRefId = categoryId;
			equipment.CategoriesControl.AddButton(tab);
			tab.gameObject.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
			GameRun.RunFrames(10);
			return equipment;
		}

		[Fact]
		public void BuyingArmorAndAConsumableFromTheEquipmentStore()
		{
			GameRun.StartSavedPlayer();
			BigPlatesStoreScreen equipment = OpenEquipment("armor");
			BigItemPlate[] plates = equipment.ItemsCenterer.GetComponentsInChildren<BigItemPlate>(true);
			Assert.Equal(2, plates.Length);
			Tap(BuyButtons(plates[0]).Single());
			Assert.True(plates[0].Owned.activeSelf);

			equipment = OpenEquipment("medkits");
			int medkits = Inventory.GetCountableItemCount("medkit");
			Tap(BuyButtons(equipment.ItemsCenterer.GetComponentsInChildren<BigItemPlate>(true)[1]).Single());

			Restart();
			Assert.True(Inventory.HasArmor("armor_light"));
			Assert.Equal(1000 - 400, Env.play.rules.SoftCurrency);
			Assert.Equal(medkits + 5, Inventory.GetCountableItemCount("medkit"));
			Assert.Equal(20 - 8, Env.play.rules.HardCurrency);
		}

		[Fact]
		public void BuyingAnItemPackGrantsEveryItemOfThePack()
		{
			StartPlayer(s => s.Inventory.AddHardCurrency(40));
			int medkits = Inventory.GetCountableItemCount("medkit");
			int frags = Inventory.GetCountableItemCount("frag_grenade");
			StoreScreen store = OpenStore("deals");
			SelectItem(store, "pack_starter");
			Tap(BuyButtons(store.Contents[2]).Single());

			Restart();
			Assert.Equal(60 - 50, Env.play.rules.HardCurrency);
			Assert.True(Inventory.HasWeapon("w_heavy_01"));
			Assert.Equal(medkits + 5, Inventory.GetCountableItemCount("medkit"));
			Assert.Equal(frags + 3, Inventory.GetCountableItemCount("frag_grenade"));
		}

		private static string[] Owned(params string[] weapons)
		{
			return weapons.Where(w => Inventory.HasWeapon(w)).ToArray();
		}

		private static StoreScreenContentMysteryBox SpinMysteryBox()
		{
			StoreScreen store = OpenStore("mystery");
			StoreScreenContentMysteryBox box = (StoreScreenContentMysteryBox)store.Contents[1];
			Tap(box.BuyButtonNormal);
			GameRun.RunUntil(() => box.ClaimButton.activeSelf, 5000);
			box.OnClaim();
			GameRun.RunUntil(() => box.StopButton.activeSelf, 5000);
			box.OnStop();
			GameRun.RunUntil(() => box.CongratulationLabel.activeSelf, 5000);
			GameRun.RunUntil(() => ScreensManager.Instance.IsSwitchEnabled, 5000);
			return box;
		}

		// Each spin waits for the player's claim and stop taps again.
		[Fact]
		public void AMysteryBoxIsBoughtSpunAndGrantsOneItemEachSpin()
		{
			StartPlayer(s => s.Inventory.AddHardCurrency(40));
			int rockets = Inventory.GetCountableItemCount("law_rocket");
			SpinMysteryBox();
			int won = Owned("w_pistol_01", "w_smg_01", "w_rifle_01").Length + (Inventory.GetCountableItemCount("law_rocket") - rockets) / 2;
			Assert.Equal(1, won);
			Assert.Equal(60 - 25, Env.play.rules.HardCurrency);

			SpinMysteryBox();
			won = Owned("w_pistol_01", "w_smg_01", "w_rifle_01").Length + (Inventory.GetCountableItemCount("law_rocket") - rockets) / 2;
			Assert.Equal(2, won);
			Assert.Equal(60 - 50, Env.play.rules.HardCurrency);
			Restart();
			Assert.Equal(60 - 50, Env.play.rules.HardCurrency);
			won = Owned("w_pistol_01", "w_smg_01", "w_rifle_01").Length + (Inventory.GetCountableItemCount("law_rocket") - rockets) / 2;
			Assert.True(won >= 1);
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
			SpinMysteryBox();
			Assert.Equal(rockets + 2, Inventory.GetCountableItemCount("law_rocket"));
		}

		// Equipping replaces the equipped weapon of the same type only; the landing screen shows it.
		[Fact]
		public void EquippingAnOwnedWeaponReplacesTheEquippedOneOfItsTypeOnTheLandingScreen()
		{
			GameRun.StartSavedPlayer();
			StoreScreen store = OpenStore("weapons_assault");
			SelectItem(store, "si_w_assault_02");
			Tap(BuyButtons(store.Contents[0]).Single());
			Assert.Equal(new[] { "w_assault_02", "w_sniper_01" }, Inventory.GetEquippedWeaponIds().OrderBy(w => w).ToArray());

			store = OpenStore("weapons_assault");
			StoreScreenContentWeapon content = (StoreScreenContentWeapon)store.Contents[0];
			SelectItem(store, "si_w_assault_01");
			Assert.True(content.EquipButton.activeSelf);
			content.OnEquip();
			GameRun.RunFrames(2);
			Assert.True(content.EquippedPlate.activeSelf);

			ScreensManager.Instance.BottomBoard.TabControl.SelectItem(ScreensManager.Instance.BottomBoard.HomeButton, true);
			GameRun.RunUntil(() => ScreensManager.Instance.GetCurrentScreen() is LandingScreen);
			LandingScreen landing = (LandingScreen)ScreensManager.Instance.GetCurrentScreen();
			WeaponPlate assault = (WeaponPlate)landing.GetPlateForType(WeaponType.Assault);
			Assert.Equal(Zenmetor.Localization.Strings.GetString("LID_W_ASSAULT_01"), assault.NameLabel.nonLocalizedText);
			Restart();
			Assert.Equal(new[] { "w_assault_01", "w_sniper_01" }, Inventory.GetEquippedWeaponIds().OrderBy(w => w).ToArray());
		}

		// The billing stand-in answers unpaid: the player is told and gets nothing; a paid answer grants the pack's hard currency.
		[Fact]
		public void TheBankListsTheHardCurrencyPacksAndAnUnpaidPurchaseGrantsNothing()
		{
			GameRun.StartSavedPlayer();
			ScreensManager.Instance.TopBoard.OnPlusPressed();
			BankDialog bank = Dialog<BankDialog>();
			GameRun.RunUntil(() => bank.Grid.GetComponentsInChildren<BankPlate>(true).Length > 0);
			BankPlate[] plates = bank.Grid.GetComponentsInChildren<BankPlate>(true);
			Assert.Equal(new[] { "1", "100", "100", "550" }, plates.Select(p => p.HardCurrencyLabel.nonLocalizedText).OrderBy(t => t.Length).ThenBy(t => t).ToArray());

			BankPlate hc550 = plates.First(p => p.HardCurrencyLabel.nonLocalizedText == "550");
			hc550.Purchase();
			GameRun.RunFrames(2);
			Assert.Equal(Zenmetor.Localization.Strings.GetString("LID_CANCELLED_TRANSACTION_TITLE"), Dialog<StandardDialog>().Title.nonLocalizedText);
			Assert.Equal(20, Env.play.rules.HardCurrency);

			AGlucnTools.IAP.TestAnswerNextPurchasePaid();
			hc550.Purchase();
			GameRun.RunFrames(2);
			Assert.Equal(570, Env.play.rules.HardCurrency);
		}

		// The TStore build confirms a purchase with its price in won, whatever the device's number format.
		[Fact]
		public void TheTStoreConfirmationShowsThePriceInWon()
		{
			GameRun.StartSavedPlayer();
			System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
			System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
			try
			{
				Env.ShowTStoreConfirmation(Env.play.reference.Get<IAPRef>("iap_hc_100_tstore"));
			}
			finally
			{
				System.Globalization.CultureInfo.CurrentCulture = culture;
			}
			StandardDialog confirmation = Dialog<StandardDialog>();
			Assert.Equal(Zenmetor.Localization.Strings.GetStringFormat("tstore_confirmation", "100", "5260 WON"), confirmation.Message.nonLocalizedText);
			Assert.True(confirmation.YesNoGroup.activeSelf);
		}

		// Reaching the offer's level starts the limited time offer; the landing screen announces it once and opens the store on its packs.
		[Fact]
		public void ALimitedTimeOfferAppearsAtItsLevelAndItsPackIsBoughtFromTheStore()
		{
			StartPlayer(s => { s.PlayerData.Experience = 250; s.Inventory.AddHardCurrency(40); });
			Env.play.rules.AddExperience(100, Env.serverTime.UtcNow);
			Assert.Equal("lto_level_3", Env.offers.GetActiveLimitedTimeOffer().id);
			OpenStore("weapons_sniper");
			ScreensManager.Instance.BottomBoard.TabControl.SelectItem(ScreensManager.Instance.BottomBoard.HomeButton, true);
			GameRun.RunFrames(2);
			LimitedTimeOfferDialog announcement = Dialog<LimitedTimeOfferDialog>();
			Assert.Equal("48h", announcement.DurationLabel.nonLocalizedText);

			announcement.OnOKTapped();
			GameRun.RunFrames(2);
			StoreScreen store = (StoreScreen)ScreensManager.Instance.GetCurrentScreen();
			Assert.Equal(new[] { "pack_starter", "pack_soldier" }, store.Grid.GetComponentsInChildren<BaseItemPlate>(true).Select(p => p.Item.id).ToArray());
			int hc = Env.play.rules.HardCurrency;
			Tap(BuyButtons(store.Contents[2]).Single());
			Assert.Equal(hc - 50, Env.play.rules.HardCurrency);
			Assert.True(Inventory.HasWeapon("w_heavy_01"));

			ScreensManager.Instance.BottomBoard.TabControl.SelectItem(ScreensManager.Instance.BottomBoard.HomeButton, true);
			GameRun.RunFrames(2);
			Assert.Null(Dialog<LimitedTimeOfferDialog>());
		}

		// After the offer's mission, a one-time offer for a weapon the player lacks shows once; buying from it works as in the store.
		[Fact]
		public void AOneTimeOfferAfterItsMissionSellsItsWeapon()
		{
			StartPlayer(s => { s.LastPlayedMissionID = "m_006"; s.Inventory.AddHardCurrency(80); });
			Env.play.TryToShowOneTimeOffer();
			OneTimeOfferDialogItem offer = Dialog<OneTimeOfferDialogItem>();
			Assert.True(offer.Trial.activeSelf);
			Tap(BuyButtons(offer.Plate).Single());

			Assert.Equal(20, Env.play.rules.HardCurrency);
			Assert.True(Inventory.IsItemEquipped("w_tesla_01"));
			Assert.Null(Dialog<OneTimeOfferDialogItem>());
			Env.play.TryToShowOneTimeOffer();
			Assert.Null(Dialog<OneTimeOfferDialogItem>());
			Restart();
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
