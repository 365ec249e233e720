/*
 * Drives the logged-in start's menu by sending tap messages to its controls and checks what each
 * screen then does to the player's state. Opened, Cell and Typed wait for or prepare the controls
 * each test talks to. The player's gold, crystals, items, abilities, career and stamina in CD are
 * the shared state the shop tests assert on. Unless a test spends it first, it expects 1000 gold,
 * so each later balance gives the price: 800 means a cost of 200. The settings and server tests
 * check stored preferences and the connection instead.
 */
using System.Linq;
using System.Net;
using System.Net.Sockets;
using GameServer;
using Model;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// The screens that the menu opens, the shops, the settings, the class change and the server
/// picker, each walked from the menu of the logged-in start by taps.
/// </summary>
public partial class ServerJobsTests
{
	// Once the program has opened a screen of that class, that screen.
	static T Opened<T>() where T : Object
	{
		// The assertion fails if the condition never holds, so a screen that never opens fails the
		// test here rather than as a null later on.
		Assert.True(Frames.RunUntil(() => Find<T>() != null));
		return Find<T>();
	}

	static ControlDialogProfileView Profile()
	{
		// The profile screen is reached through the menu line's profile tap, which every shop test
		// below starts from.
		Find<ControlDialogMenuLine>().SendMessage("OnProfile");
		return Opened<ControlDialogProfileView>();
	}

	static ControlShopItem Cell(ControlDialogArmorShopModal shop, string name)
	{
		ControlShopItem cell = null;
		// The lambda stores the matching cell as it searches, so the cell that met the condition
		// is the one returned, with no second search.
		Assert.True(Frames.RunUntil(() => (cell = shop.GetComponentsInChildren<ControlShopItem>().FirstOrDefault(c => c.name.Text == name)) != null));
		return cell;
	}

	static DialogMessageBox Typed(DialogMessageBox box, string text)
	{
		// Fills the box's text field and returns the same box, so a confirm tap can follow in one
		// expression.
		box.GetComponentInChildren<UITextField>().Text = text;
		return box;
	}

	[Fact]
	public void TheMenuKeepsOneProfilePvpAndSurvivalScreenAndShowsTheChosenOne()
	{
		ControlDialogMenuLine menu = Find<ControlDialogMenuLine>();
		menu.SendMessage("OnProfile");
		ControlDialogProfileSelector profile = Opened<ControlDialogProfileSelector>();
		menu.SendMessage("OnPvp");
		Lobby pvp = Opened<Lobby>();
		// A z of -10000 marks a screen that is kept but pushed out of view; -10 marks the one in
		// view.
		Assert.Equal(-10000, profile.transform.position.z);
		menu.SendMessage("OnPve");
		Scene.Loaded<ControlDialogMapView>("mapView").GetComponentInChildren<TopBar>().SendMessage("OnSurvival");
		ControlDialogSurvival survival = Opened<ControlDialogSurvival>();
		Assert.Equal(-10000, pvp.transform.position.z);

		Opened<ControlDialogTournamentSurvivalView>().GetComponentInChildren<TopBar>().SendMessage("OnProfile");

		// Going back to the profile from the survival view must reuse the first selector, so
		// exactly one may exist.
		Assert.Same(profile, Object.FindObjectsOfType(typeof(ControlDialogProfileSelector)).Single());
		Assert.Equal(-10, profile.transform.position.z);
		Assert.Equal(-10000, survival.transform.position.z);
	}

	[Fact]
	public void TheArmourShopSellsAnItemIntoTheInventoryWhereItIsEquippedAndTheOldOneSold()
	{
		Profile().SendMessage("OnArmorShop");
		ControlDialogArmorShopModal shop = Opened<ControlDialogArmorShopModal>();
		GoodsProvider provider = ShopProviders.armorShop(Model.Armor.Type.Lance, CD.player.career, 1);
		Cell(shop, "Lance 2").SendMessage("OnBuy");
		Opened<ControlConfirmBuyItem>().SendMessage("OnBuyConfirm");
		// Buying moves the item from the provider's goods into its inventory, and 1000 - 200
		// leaves 800 gold.
		Assert.True(Frames.RunUntil(() => provider.inventory.Any(i => i.name == "Lance 2")));
		Assert.DoesNotContain(provider.goods, i => i.name == "Lance 2");
		Assert.Equal(800, CD.player.gold);

		shop.SendMessage("OnInventory");
		Cell(shop, "Lance 2").SendMessage("OnEquip");
		Assert.True(Frames.RunUntil(() => provider.inventory.Single(i => i.name == "Lance 2").isEquipped));
		// Lance 2 is equipped at this point, so selling Lance 1 sells the one no longer in use,
		// and its price takes gold from 800 to 900.
		Cell(shop, "Lance 1").SendMessage("OnSell");
		Opened<DialogMessageBox>().SendMessage("OnDialogOk");

		Assert.True(Frames.RunUntil(() => provider.inventory.All(i => i.name != "Lance 1")));
		Assert.Equal(900, CD.player.gold);
		// The knight keeps level 2 for its lance after the old one is sold.
		Assert.Equal(2, CD.player.knight.armors.Single(a => a.armorType == Model.Armor.Type.Lance).level);
	}

	// The shop places a bought ability in the store, where a drag, which no tap makes, takes it into a battle slot.
	[Fact]
	public void TheMagicShopSellsAnAbilityAndKeepsShowingEveryAbility()
	{
		Profile().SendMessage("OnMagicShop");
		ControlDialogAbilitiesGroupContainer shop = Opened<ControlDialogAbilitiesGroupContainer>();
		int shown = shop.GetComponentsInChildren<ShopAbilityButton>().Length;
		shop.SendMessage("SelectAbility2");
		// The second ability button selects MagicShield, which the buy tap then buys as a whole
		// pack.
		Assert.Equal("MagicShield", shop.data);

		shop.SendMessage("OnBuyAbility");

		Assert.True(Frames.RunUntil(() => CD.player.knight.abilities.Any(a => a.name == "MagicShield")));
		Assert.Equal(Abilities.GetAbilityPackSize("MagicShield"), CD.player.knight.abilities.Single(a => a.name == "MagicShield").amount);
		// Each unit costs 50 gold, so a pack of 5 would leave 1000 - 250 = 750.
		Assert.Equal(1000 - 50 * Abilities.GetAbilityPackSize("MagicShield"), CD.player.gold);
		Frames.Run(1);
		// After one more frame, the shop shows as many ability buttons as before the purchase.
		Assert.Equal(shown, shop.GetComponentsInChildren<ShopAbilityButton>().Length);
	}

	[Fact]
	public void TheAmuletShopSellsAnAmulet()
	{
		Profile().SendMessage("OnAmuletsShop");
		Opened<ControlServerShopItem>().SendMessage("OnItemSelected");
		// Confirming the message box buys the amulet: 1000 - 300 leaves 700 gold.
		Opened<DialogMessageBox>().SendMessage("OnDialogOk");

		Assert.True(Frames.RunUntil(() => CD.player.knight.amulets.Count == 1));
		// A stored amulet starts with its name and a semicolon, so only that prefix is checked.
		Assert.StartsWith("amulet_attack;", CD.player.knight.amulets[0]);
		Assert.Equal(700, CD.player.gold);
	}

	[Fact]
	public void TheGoldShopShowsItsGoodsAndARealMoneyOneEndsUnpaidAndGrantsNothing()
	{
		Find<ControlDialogMenuLine>().SendMessage("OnCrystalsShop");
		DialogServerShopModal shop = Opened<DialogServerShopModal>();
		Assert.True(Frames.RunUntil(() => shop.GetComponentsInChildren<ControlServerShopItem>().Length == 2));
		ControlServerShopItem crystals = shop.GetComponentsInChildren<ControlServerShopItem>().Single(i => i.item.productId == "crystals_10");

		crystals.SendMessage("OnItemSelected");

		// The purchase is over once the waiting dialog is gone, and only then are the balances
		// read.
		Assert.True(Frames.RunUntil(() => !ControlDialogWaitingForServer.IsActive()));
		Assert.Equal(10, CD.player.crystals);
		Assert.Equal(1000, CD.player.gold);
	}

	// The duels' stamina runs out after ten battles; the pvp screen's fight button then offers the refill.
	[Fact]
	public void RefillingTheUsedStaminaBuysItsPointsForGold()
	{
		// Each call reports a finished offline battle to the server, and ten of them use up the
		// pvp stamina.
		for (int i = 0; i < 10; i++)
			Ask<ServerGameMessages.BattleFinishResponse>(ServerGameMessages.getOfflineBattleResultsUrl(), "{\"result\":2}");
		// Gold is read after the battles, so the next check only measures the refill's price.
		int gold = CD.player.gold;
		Find<ControlDialogMenuLine>().SendMessage("OnPvp");
		ControlDialogServerStatisticsView pvp = FightButtonsOn();

		pvp.SendMessage("OnNonSyncFight");
		Opened<DialogConfirmBuyServer>().SendMessage("OnDialogOk");

		// A refill sets used stamina back to zero and takes refillProduct.priceGold from the gold
		// read above.
		Assert.True(Frames.RunUntil(() => CD.player.staminaPvp.used == 0));
		Assert.Equal(gold - CD.player.staminaPvp.refillProduct.priceGold, CD.player.gold);
	}

	[Fact]
	public void AClassIsBoughtFromTheProfilesCareerMenu()
	{
		Profile().SendMessage("OnChangeClass");
		ControlDialogCareerMenuServer careers = Opened<ControlDialogCareerMenuServer>();
		careers.SendMessage("OnCareerSelected_paropank");

		careers.SendMessage("OnBuy");

		Assert.True(Frames.RunUntil(() => CD.player.career == "paropank"));
		// Buying the paropank career with 1000 gold leaves 500, so the class costs 500.
		Assert.Equal(500, CD.player.gold);
	}

	[Fact]
	public void SoundAndLanguageAreKeptAcrossARestart()
	{
		Find<ControlDialogMenuLine>().SendMessage("OnSettings");
		ControlDialogSettings settings = Opened<ControlDialogSettings>();
		settings.SendMessage("OnSound");
		settings.SendMessage("OnChangeLocale");
		settings.SendMessage("OnSetLocaleRu");
		// Changing the locale leaves the settings screen open.
		Assert.True(settings.gameObject.activeInHierarchy);

		Engine.Reset();

		// New CommonSettings instances read locale and mute after Engine.Reset, so both values
		// must come from storage.
		Assert.Equal("ru", new CommonSettings().GetLocale());
		Assert.True(new CommonSettings().GetPrefs().GetBool("mute"));
	}

	[Fact]
	public void AMailIsRegisteredAndRecoveredFromTheSettingsAndAnInvalidOneRefused()
	{
		Find<ControlDialogMenuLine>().SendMessage("OnSettings");
		ControlDialogRegisterAndRecovery mail = Opened<ControlDialogSettings>().GetComponentInChildren<ControlDialogRegisterAndRecovery>();
		mail.SendMessage("OnRegister");
		Typed(Opened<DialogMessageBox>(), "knight@example.org").SendMessage("OnDialogOk");
		Assert.True(Frames.RunUntil(() => Shown("mail__confirmation_mail_sent") != null));

		mail.SendMessage("OnRecovery");
		Typed(Shown("mail__recovery_request"), "knight@example.org").SendMessage("OnDialogOk");
		Assert.True(Frames.RunUntil(() => Shown("mail__recovery_code") != null));

		mail.SendMessage("OnRecovery");
		Typed(Shown("mail__recovery_request"), "knight at example").SendMessage("OnDialogOk");
		// No frames run between the tap and this check, so the malformed address is refused at
		// once.
		Assert.NotNull(Shown("mail__invalid_mail_address"));
	}

	[Fact]
	public void SurvivalPastTheLicencesLastTournamentAsksForTheFullVersion()
	{
		// Setting the survival progress to the licence's highest tournament makes opening survival
		// ask for the full version.
		CD.player.personalSettings.SetTournamentSurvival(License.GetMaxTournament());
		Find<ControlDialogMenuLine>().SendMessage("OnPve");
		Scene.Loaded<ControlDialogMapView>("mapView").GetComponentInChildren<TopBar>().SendMessage("OnSurvival");
		ControlDialogSurvival survival = Opened<ControlDialogSurvival>();

		DialogMessageBox box = Opened<DialogMessageBox>();
		// After 30 frames the box must still be the full-version offer, with the survival screen
		// handling its answer and no tournament screen opened.
		Frames.Run(30);

		Assert.Equal("OnBuyFullVersion", box.eventName);
		Assert.Same(survival.gameObject, box.handler);
		Assert.Null(Find<ControlDialogTournamentSurvival>());
	}

	[Fact]
	public void ThePickedServerIsLoggedInToEachTime()
	{
		LobbyServer other = new LobbyServer();
		other.Start();
		// Port 0 lets the system pick a free port, which is read from LocalEndpoint only after
		// Start.
		TcpListener silent = new TcpListener(IPAddress.Loopback, 0);
		try
		{
			ChangeServer change = Find<ChangeServer>();
			change.SendMessage("ShowIPChangeDialog");
			change.textField.Text = "localhost:" + other.Port;
			long memberNo = CD.core.memberNo;

			// The domain in use before any change, kept so the test can switch back to it later.
			string first = DalroLiaLauncher.CONNECT_DOMAIN;

			change.SendMessage("PickOwnServerOrMemberNo");

			Assert.Equal("localhost:" + other.Port, DalroLiaLauncher.CONNECT_DOMAIN);
			// Logging in to the other server gives a different member number.
			Assert.True(Frames.RunUntil(() => CD.core.memberNo != memberNo && CD.isAuthenticated()));

			// A host that takes the connection and never answers, then back to the first while its log-in waits.
			silent.Start();
			change.textField.Text = "localhost:" + ((IPEndPoint)silent.LocalEndpoint).Port;
			change.SendMessage("PickOwnServerOrMemberNo");
			Assert.True(Frames.RunUntil(() => ServerSocketConnector.Get.isConected()));
			// Two frames let the log-in to the silent host begin before the switch back.
			Frames.Run(2);
			change.textField.Text = first;
			change.SendMessage("PickOwnServerOrMemberNo");
			// Back on the first domain, the original member number returns and no wait dialog is
			// left open.
			Assert.True(Frames.RunUntil(() => CD.core.memberNo == memberNo && CD.isAuthenticated() && !ControlDialogWaitingForServer.IsActive()));
		}
		finally
		{
			// Runs even when an assertion fails, so neither the extra server nor the listener
			// outlives the test.
			other.Stop();
			silent.Stop();
		}
	}
}
