using System.Linq;
using Model;
using UnityEngine;
using Xunit;

/// <summary>
/// Battles against the AI as the campaign runs them: the riders ride through the frame loop, and
/// where their lances meet the test plays the physics engine's part by reporting the contact.
/// </summary>
public class BattleJobsTests
{
	readonly GameObject cd = Scene.Start();

	static T Battle<T>(string level) where T : ControlDialogBattle
	{
		return Scene.Loaded<T>(level);
	}

	/// <summary>
	/// A battle against the first rival of a tournament, set up as the tournament sets it up.
	/// </summary>
	static ControlDialogBattle Fight(int level, Weather weather)
	{
		Tournament tournament = Tournament.GetTournament(level);
		ControlDialogBattle battle = Scene.Dialog<ControlDialogBattle>();
		battle.Init(Model.Knight.GetKnight(), tournament.GetRivals()[0], new Background(tournament.GetCareer(), weather), level, 0);
		return battle;
	}

	/// <summary>
	/// The campaign's battle against the first rival of tournament 3, as its tournament screen
	/// starts it.
	/// </summary>
	internal static ControlDialogBattle Campaign(Transform parent)
	{
		ControlDialogTournament tournament = Scene.Dialog<ControlDialogTournament>();
		tournament.transform.parent = parent;
		tournament.Init(Tournament.GetTournament(3), new Abilities.Ability("", 0), new Title { name = "" });
		tournament.GetComponentInChildren<ControlDialogTournamentView>().SendMessage("OnRivalSelected0");
		return Battle<ControlDialogBattle>("battle");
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
	/// strikes the rival's given part, and the rival's lance the player's shield when asked.
	/// </summary>
	internal static void Ride(ControlDialogBattle battle, string part, bool struck = false)
	{
		while (!battle.GetResults().IsBattleFinished())
		{
			int rounds = battle.GetResults().GetRoundsCount();
			ControlDialogFighters fighters = Meet(battle);
			Strike(fighters.GetLeftKnight(), fighters.GetRightKnight(), part);
			if (struck)
				Strike(fighters.GetRightKnight(), fighters.GetLeftKnight(), "Shield");
			EndRound(battle, rounds);
		}
	}

	static void Strike(Knight attacker, Knight defender, string part)
	{
		Armor armor = defender.GetComponentsInChildren<Armor>().First(a => a.name == part);
		armor.OnTriggerEnter(attacker.GetComponentInChildren<Weapon>().collider);
	}

	[Fact]
	public void CampaignBattleIsWonAndItsStarsAndStatisticsAreKept()
	{
		PlayerProfile player = Scene.Profile(5);
		Statistics statistics = Statistics.Instance;
		int battles = statistics.battlesCount, wins = statistics.winsCount, hits = statistics.hits;
		ControlDialogBattle battle = Campaign(cd.transform);
		Ride(battle, "Body");
		BattleResults results = battle.GetResults();
		Assert.True(results.IsLeftKnightWin());
		Assert.True(results.GetRoundsCount() > 1);
		Assert.Equal(0, player.personalSettings.GetBattleWin(3));
		Assert.Equal(results.GetStars(), player.personalSettings.GetBattleStars(3, 0));
		Assert.Equal(battles + 1, statistics.battlesCount);
		Assert.Equal(wins + 1, statistics.winsCount);
		Assert.Equal(hits + results.GetRoundsCount(), statistics.hits);
		Assert.Equal(battles + 1, player.personalSettings.GetPrefs().GetNode("Statistic").GetInt("battlesCount"));
	}

	[Fact]
	public void SurvivalWaveIsWonAndTheRunGoesOnWithItsHealth()
	{
		PlayerProfile player = Scene.Profile(5);
		ControlDialogSurvival survival = Scene.Dialog<ControlDialogSurvival>();
		survival.transform.parent = cd.transform;
		ControlDialogTournamentSurvival tournament = Scene.Loaded<ControlDialogTournamentSurvival>("tournamentSurvival");
		Scene.Loaded<ControlDialog>("battle");
		tournament.OnRivalSelected();
		ControlDialogSurvivalBattle battle = Battle<ControlDialogSurvivalBattle>("survivalBattle");
		Ride(battle, "Body", true);
		float health = battle.GetPlayerHitPointsPerCent();
		Assert.True(health < 1);
		Assert.Equal(2, player.personalSettings.GetTournamentSurvival());
		Assert.Equal(0, player.personalSettings.GetBattleWinSurvival(1));
		Assert.True(player.personalSettings.GetHitPointPercent() >= health);
	}

	[Fact]
	public void AbilityUsedFromTheBarTurnsTheRivalsHitBack()
	{
		Scene.Profile(5, "MagicShield");
		ControlDialogBattle battle = Fight(3, new Weather());
		ControlDialogAbilitiesBattle bar = battle.GetComponentInChildren<ControlDialogAbilitiesBattle>();
		bar.SendMessage("OnUseAbility", bar.abilityButtons[0]);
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
