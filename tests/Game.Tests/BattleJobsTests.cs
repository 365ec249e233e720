using System.Linq;
using Model;
using UnityEngine;
using Xunit;

/// <summary>
/// Battles against the AI, reached from the start through the program's own screens: the riders
/// ride through the frame loop, and where their lances meet the test plays the physics engine's
/// part by reporting the contact.
/// </summary>
public class BattleJobsTests
{
	readonly GameObject cd = Scene.Start();

	/// <summary>
	/// A battle against the first rival of a tournament, built through the battle's own Init, for
	/// the rules of a round.
	/// </summary>
	static ControlDialogBattle Fight(int level, Weather weather)
	{
		Tournament tournament = Tournament.GetTournament(level);
		ControlDialogBattle battle = Scene.Dialog<ControlDialogBattle>();
		battle.Init(Model.Knight.GetKnight(), tournament.GetRivals()[0], new Background(tournament.GetCareer(), weather), level, 0);
		return battle;
	}

	static ControlDialogFighters Meet(ControlDialogBattle battle)
	{
		ControlDialogFighters fighters = battle.GetComponentInChildren<ControlDialogFighters>();
		Assert.True(Frames.RunUntil(() => fighters.GetDistanceBettwenKnights() < 150));
		return fighters;
	}

	static void EndRound(ControlDialogBattle battle, int rounds)
	{
		Assert.True(Frames.RunUntil(() => battle.GetResults().GetRoundsCount() > rounds));
	}

	/// <summary>
	/// Rides the rounds until the battle is over: where the riders meet, the player's lance
	/// strikes the rival's given part, and the rival's lance the player's part when one is given
	/// (no part: that lance strikes nothing).
	/// </summary>
	internal static void Ride(ControlDialogBattle battle, string part, string struck = null)
	{
		while (!battle.GetResults().IsBattleFinished())
		{
			int rounds = battle.GetResults().GetRoundsCount();
			ControlDialogFighters fighters = Meet(battle);
			if (part != null)
				Strike(fighters.GetLeftKnight(), fighters.GetRightKnight(), part);
			if (struck != null)
				Strike(fighters.GetRightKnight(), fighters.GetLeftKnight(), struck);
			EndRound(battle, rounds);
		}
	}

	static void Strike(Knight attacker, Knight defender, string part)
	{
		Armor armor = defender.GetComponentsInChildren<Armor>().First(a => a.name == part);
		armor.OnTriggerEnter(attacker.GetComponentInChildren<Weapon>().collider);
	}

	/// <summary>
	/// The survival screen opened from the menu's call, and its first wave's battle.
	/// </summary>
	static ControlDialogSurvivalBattle FirstWave(out ControlDialogTournamentSurvival tournament)
	{
		CD.OnSurvival();
		tournament = Scene.Loaded<ControlDialogTournamentSurvival>("tournamentSurvival");
		Scene.Loaded<ControlDialog>("battle");
		tournament.GetComponentInChildren<ControlDialogTournamentSurvivalView>().SendMessage("OnNextRival");
		return Scene.Loaded<ControlDialogSurvivalBattle>("survivalBattle");
	}

	/// <summary>
	/// The survival screen opens the first wave; its rival fought and beaten, the prize closed (one
	/// tap a page), the run goes on to the next wave with the health it kept.
	/// </summary>
	[Fact]
	public void SurvivalWaveIsWonAndTheRunGoesOnWithItsHealth()
	{
		PlayerProfile player = Scene.Profile(5);
		ControlDialogSurvivalBattle battle = FirstWave(out ControlDialogTournamentSurvival tournament);

		Ride(battle, "Body", "Shield");

		float health = battle.GetPlayerHitPointsPerCent();
		Assert.True(health < 1);
		Assert.Equal(2, player.personalSettings.GetTournamentSurvival());
		Assert.Equal(0, player.personalSettings.GetBattleWinSurvival(1));
		Assert.True(player.personalSettings.GetHitPointPercent() >= health);
		ControlDialogPrizeSurvival prize = tournament.GetComponentInChildren<ControlDialogPrizeSurvival>();
		for (int page = 0; prize != null && page < 5; page++)
		{
			prize.SendMessage("OnDialogPrizeClosing");
			Frames.Run(10);
		}
		Scene.Loaded<ControlDialog>("battle");
		Assert.Equal(Locale.T("survival__wave", 2), tournament.GetComponentInChildren<ControlDialogTournamentSurvivalView>().name.Text);
	}

	/// <summary>
	/// In a survival battle, Disarm's hit on the rival's shield knocks its lance off and breaks the
	/// shield: both fall on the field as loose pieces.
	/// </summary>
	[Fact]
	public void AKnockedOffLanceAndShieldFallOnTheField()
	{
		Scene.Profile(5, "Disarm");
		ControlDialogSurvivalBattle battle = FirstWave(out _);
		ControlDialogAbilitiesBattle bar = battle.GetComponentInChildren<ControlDialogAbilitiesBattle>();
		bar.abilityButtons[0].SendMessage("OnClick");
		ControlDialogFighters fighters = Meet(battle);
		Strike(fighters.GetLeftKnight(), fighters.GetRightKnight(), "Shield");
		Frames.Run(1);
		string[] field = fighters.GetComponentsInChildren<Transform>().Select(t => t.name).ToArray();
		Assert.Contains("removeLancePrefab(Clone)", field);
		Assert.Contains("removeShieldPrefab(Clone)", field);
	}

	/// <summary>
	/// Struck in a survival battle's first round, the rider drinks one of the run's two health
	/// bottles by a tap in the next.
	/// </summary>
	[Fact]
	public void AHealthBottleTappedInASurvivalRoundHealsTheRider()
	{
		PlayerProfile player = Scene.Profile(5);
		ControlDialogSurvivalBattle battle = FirstWave(out _);
		ControlDialogFighters fighters = Meet(battle);
		Strike(fighters.GetRightKnight(), fighters.GetLeftKnight(), "Shield");
		EndRound(battle, 0);
		BattleKnight rider = Meet(battle).GetLeftRoundCalculator().attacker;
		float struck = rider.GetHitPointsPerCent();
		battle.GetComponentInChildren<ControlDialogRound>().healthBottleButton.SendMessage("OnClick");
		Assert.Equal(1, player.personalSettings.GetHealthBottleAmount());
		Assert.True(rider.GetHitPointsPerCent() > struck);
	}

	[Fact]
	public void AbilityUsedFromTheBarTurnsTheRivalsHitBack()
	{
		Scene.Profile(5, "MagicShield");
		ControlDialogBattle battle = Fight(3, new Weather());
		ControlDialogAbilitiesBattle bar = battle.GetComponentInChildren<ControlDialogAbilitiesBattle>();
		bar.abilityButtons[0].SendMessage("OnClick");
		ControlDialogFighters fighters = Meet(battle);
		Strike(fighters.GetRightKnight(), fighters.GetLeftKnight(), "Shield");
		EndRound(battle, 0);
		RoundCalculator next = Meet(battle).GetLeftRoundCalculator();
		Assert.Equal(1, next.attacker.GetHitPointsPerCent());
		Assert.True(next.defender.GetHitPointsPerCent() < 1);
	}

	[Fact]
	public void SnowHurtsBothRidersFromTheSecondRound()
	{
		Scene.Profile(5);
		Weather weather = Weather.GenerateWeather("warlock");
		while (weather.weatherType != Weather.WeatherType.Snow)
			weather = Weather.GenerateWeather("warlock");
		ControlDialogBattle battle = Fight(16, weather);
		RoundCalculator first = Meet(battle).GetLeftRoundCalculator();
		Assert.Equal(1, first.attacker.GetHitPointsPerCent());
		Assert.Equal(1, first.defender.GetHitPointsPerCent());
		EndRound(battle, 0);
		RoundCalculator second = Meet(battle).GetLeftRoundCalculator();
		Assert.True(second.attacker.GetHitPointsPerCent() < 1);
		Assert.True(second.defender.GetHitPointsPerCent() < 1);
	}
}

/// <summary>
/// The campaign's battles end in a report to the server, so they run in the logged-in fixture.
/// </summary>
public partial class ServerJobsTests
{
	/// <summary>
	/// That castle's tournament, opened from the menu's campaign map, where it shows that many
	/// shields, with that rival's shield tapped.
	/// </summary>
	static ControlDialogTournament Castle(int castle, int shields, int rival)
	{
		Find<ControlDialogMenuLine>().SendMessage("OnPve");
		ControlDialogMapView map = Scene.Loaded<ControlDialogMapView>("mapView");
		Assert.True(Frames.RunUntil(() => map.GetCastles()[castle] != null));
		map.SendMessage("OnTournamentSelected", map.GetCastles()[castle].castleButton);
		ControlDialogTournament tournament = Scene.Loaded<ControlDialogTournament>("tournament");
		ControlShieldButton[] shown = tournament.GetComponentsInChildren<ControlShieldButton>();
		Assert.Equal(shields, shown.Length);
		shown[rival].SendMessage("OnFight");
		return tournament;
	}

	/// <summary>
	/// Closes the battle's prize and the day's first-battle prize under it, which goes back to the
	/// tournament's rivals.
	/// </summary>
	static void BackToTheRivals(ControlDialogTournament tournament, ControlDialogBattle battle)
	{
		Opened<ControlDialogPrizeCampaign>().SendMessage("OnDialogPrizeClosing");
		Find<DialogDailyPrize>().SendMessage("OnDialogOk");
		Assert.True(Frames.RunUntil(() => battle == null && tournament.GetComponentInChildren<ControlDialogTournamentView>() != null));
	}

	/// <summary>
	/// The first castle's first battle, lost, opens the loser's magic shop inside its prize, in
	/// front of it.
	/// </summary>
	[Fact]
	public void ALostCampaignBattlesPrizeOpensTheMagicShopInFrontOfIt()
	{
		TutorialManager.SetAllTutorialShown();
		Castle(1, 5, 0);
		ControlDialogBattle battle = Scene.Loaded<ControlDialogBattle>("battle");
		BattleJobsTests.Ride(battle, null, "Body");

		Assert.True(battle.GetResults().IsRightKnightWin());
		ControlDialogPrizeCampaign prize = Opened<ControlDialogPrizeCampaign>();
		prize.SendMessage("OnMagicShop");
		ControlDialogMagicShop shop = Find<ControlDialogMagicShop>();
		Assert.Same(prize.transform, shop.transform.parent);
		Assert.Equal(-20, shop.transform.localPosition.z);
	}

	/// <summary>
	/// With the first castle won, the second castle's screen shows its three masters; the spear
	/// master's battle opens with his line, and a tap on the hint's button takes it away.
	/// </summary>
	[Fact]
	public void AMastersLineIsTappedAway()
	{
		TutorialManager.SetAllTutorialShown();
		CD.player.campaign.level = 1;
		CD.player.personalSettings.SetTournament(2);
		Castle(2, 3, 0);
		Scene.Loaded<ControlDialogSpearMaster>("spearMasterTutorial");
		ControlDialogHint hint = Opened<ControlDialogHint>();
		Assert.Equal(Locale.T("master_of_spear_line1"), hint.hint.Text);
		hint.btnOk.SendMessage("OnClick");
		Assert.True(Frames.RunUntil(() => hint == null));
	}

	/// <summary>
	/// The second castle's first win, handed to the map as the tournament screen hands it, shows
	/// the inventory's locked horse as its reward, and records that it has.
	/// </summary>
	[Fact]
	public void TheSecondCastlesFirstWinShowsTheLockedHorse()
	{
		TutorialManager.SetAllTutorialShown();
		CD.OnPve();
		ControlDialogMap root = Scene.Loaded<ControlDialogMap>("root");
		Scene.Loaded<ControlDialogMapView>("mapView");
		root.ShowMapViewAfterTournament(new TournamentResultsServerGame(new BattleResults(2), 0, 0), new Abilities.Ability(string.Empty, 0), true);
		Opened<ControlDialogPrizeTournament>();
		Assert.True(Frames.RunUntil(() => CD.player.personalSettings.GetPrefs().GetInt("IsHorseShown") == 1));
	}

	/// <summary>
	/// A new player's first rival is a tutorial battle, whose lesson closes the first round; its
	/// win is kept and reported.
	/// </summary>
	[Fact]
	public void ANewPlayersFirstRivalIsATutorialBattle()
	{
		ControlDialogTournament tournament = Castle(1, 5, 0);
		ControlDialogTutorial battle = Scene.Loaded<ControlDialogTutorial>("tutorialBattle");

		BattleJobsTests.Ride(battle, "Body");

		Assert.True(battle.GetResults().IsLeftKnightWin());
		Assert.Equal(0, CD.player.personalSettings.GetBattleWin(1));
		Assert.True(Frames.RunUntil(() => CD.player.campaign.stars.Count == 1));
		Assert.Equal(battle.GetResults().GetStars().ToString(), CD.player.campaign.stars[0]);
		BackToTheRivals(tournament, battle);
	}
}
