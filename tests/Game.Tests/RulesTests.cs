/*
 * Holds two sets of model rules. RoundRulesTests owns the internal helpers Knight, Rider and Hit,
 * which EffectsTests and ProgressRulesTests reuse. Knight clears every piece's attack and crit and
 * gives the lance one fixed damage, so the outcome of a round can be predicted exactly.
 * ProgressRulesTests starts a scene and a level-5 profile for each test and checks the player's
 * settings, money checks, achievements and weather against them.
 */
using System.Collections.Generic;
using System.Linq;
using Model;
using Model.Statistic;
using UnityEngine;
using Xunit;
using static Model.Armor.Type;
using Object = UnityEngine.Object;

/// <summary>
/// The rules of a round the battle jobs rest on, without effects (EffectsTests has those): when a
/// lance misses, how hard it strikes, what armour takes of it, and the stars a battle earns.
/// </summary>
public class RoundRulesTests
{
	/// <summary>
	/// Every piece's attack range and crit are set to zero, and the lance gets attackMin equal to
	/// attackMax. The knight's attack is then exactly that number: Knight(100) strikes for 100.
	/// </summary>
	internal static Model.Knight Knight(int lance)
	{
		Model.Knight knight = new Model.Knight("normal", 10);
		foreach (Model.Armor armor in knight.armors)
		{
			armor.attackMin = armor.attackMax = 0;
			armor.crit = 0;
		}
		knight.armors[(int)Lance].attackMin = knight.armors[(int)Lance].attackMax = lance;
		return knight;
	}

	internal static BattleKnight Rider(Model.Knight knight)
	{
		// The rider begins a round as soon as it is built, so Hit can be used on it straight away.
		BattleKnight rider = new BattleKnight(knight);
		rider.OnBeginRound();
		return rider;
	}

	internal static RoundCalculator Hit(BattleKnight attacker, BattleKnight defender, Model.Armor.Type target)
	{
		// Hit always calculates. Where a round must have no strike, the tests instead build a
		// RoundCalculator aimed at Count and never call Calculate on it.
		RoundCalculator calc = new RoundCalculator(attacker, defender, target);
		calc.Calculate();
		return calc;
	}

	[Fact]
	public void ALanceWithoutDamageOrAShieldWithoutHitPointsMisses()
	{
		BattleKnight defender = Rider(Knight(10));
		// A lance of 0 misses the chest.
		Assert.True(Hit(Rider(Knight(0)), defender, Chest).Miss());
		defender.RemoveArmor(Shield);
		// Once the shield is removed, a 10 lance aimed at it misses. The defender keeps its full
		// hit points through both misses.
		Assert.True(Hit(Rider(Knight(10)), defender, Shield).Miss());
		Assert.Equal(defender.knight.GetHitPoints(), defender.GetHitPoints());
	}

	[Fact]
	public void ACriticalHitStrikesHalfAgainHarder()
	{
		Model.Knight critical = Knight(100);
		critical.bonus.crit = 100;
		Assert.Equal(100, Hit(Rider(Knight(100)), Rider(Knight(10)), Chest).GetAttackPower());
		// With crit at 100 the lance strikes critically: 100 × 1.5 = 150, against 100 without it.
		Assert.Equal(150, Hit(Rider(critical), Rider(Knight(10)), Chest).GetAttackPower());
	}

	[Fact]
	public void ArmourBlocksUpToItsDurabilityLeftThenBreaksAndLetsTheWholeHitThrough()
	{
		Model.Knight knight = Knight(10);
		// Worked case: the chest blocks 40 but has only 25 durability left. A 60 hit is blocked by
		// 25, so 35 gets through, and the chest and arms both break.
		knight.armors[(int)Chest].block = 40;
		knight.armors[(int)Chest].durability = 25;
		BattleKnight defender = Rider(knight), attacker = Rider(Knight(60));
		float hitPoints = defender.GetHitPoints();
		RoundCalculator first = Hit(attacker, defender, Chest);
		Assert.Equal(hitPoints - 35, defender.GetHitPoints(), 3);
		Assert.True(first.IsArmorBroken(Chest) && first.IsArmorBroken(Arms));
		Assert.True(defender.isArmorRemoved(Chest) && defender.isArmorRemoved(Arms));
		// With the chest broken, the second 60 hit comes through whole: 35 + 60 = 95 lost in all.
		Hit(attacker, defender, Chest);
		Assert.Equal(hitPoints - 95, defender.GetHitPoints(), 3);
	}

	/// <summary>
	/// A win earns a star, and one each for three rounds at most, half the hit points kept, the
	/// player never missing and the rival never striking, up to three.
	/// </summary>
	[Fact]
	public void StarsFollowHowTheBattleWasWon()
	{
		Scene.Start();
		// Each result is a three-round battle, and SetRoundResults takes the player's round first
		// and the rival's round second.
		BattleResults clean = new BattleResults(3), hard = new BattleResults(3), lost = new BattleResults(3);
		BattleKnight player = Rider(Knight(1000)), rival = Rider(Knight(1000));
		// The player's 1000 lance strikes the rival's chest, and the rival's round aims at Count
		// without being calculated. The player wins the first round unhurt and earns 3 stars.
		clean.SetRoundResults(Hit(player, rival, Chest), new RoundCalculator(rival, player, Count));
		Assert.Equal(3, clean.GetStars());

		player = Rider(Knight(1000));
		rival = Rider(Knight(100));
		// For three rounds the player's round is left uncalculated while the rival's 100 lance
		// strikes its legs, which takes the player below half its hit points.
		for (int round = 0; round < 3; round++)
			hard.SetRoundResults(new RoundCalculator(player, rival, Count), Hit(rival, player, Legs));
		Assert.True(player.GetHitPointsPerCent() < 0.5f);
		// The fourth round's win comes after more than three rounds, below half the hit points and
		// after being struck, so only the win's star is left: 1.
		hard.SetRoundResults(Hit(player, Rider(Knight(1000)), Chest), new RoundCalculator(rival, player, Count));
		Assert.True(hard.IsBattleFinished());
		Assert.Equal(1, hard.GetStars());

		player = Rider(Knight(10));
		// A 1000 chest hit ends the battle against the player, and a lost battle earns 0 stars.
		lost.SetRoundResults(new RoundCalculator(player, rival, Count), Hit(Rider(Knight(1000)), player, Chest));
		Assert.True(lost.IsBattleFinished() && !lost.IsLeftKnightWin());
		Assert.Equal(0, lost.GetStars());
	}
}

/// <summary>
/// The rules of the player's progress, money and settings that the jobs rest on.
/// </summary>
public class ProgressRulesTests
{
	/// <summary>
	/// Both fields are set up again for each test: a fresh scene, then a level-5 profile on top of
	/// it.
	/// </summary>
	readonly GameObject cd = Scene.Start();
	readonly PlayerProfile player = Scene.Profile(5);

	/// <summary>
	/// A battle counts into the achievements, and one is reported only when the battle first
	/// reaches it.
	/// </summary>
	[Fact]
	public void ABattleReportsTheAchievementsItFirstReaches()
	{
		// Each achievement loads its stored progress before anything is counted into it.
		foreach (Achievement achievement in Achievement.achievements)
			achievement.Load();
		BattleKnight rider = RoundRulesTests.Rider(RoundRulesTests.Knight(1000)), rival = RoundRulesTests.Rider(RoundRulesTests.Knight(10));
		BattleResults won = new BattleResults(3);
		won.SetRoundResults(RoundRulesTests.Hit(rider, rival, Chest), new RoundCalculator(rival, rider, Count));
		Assert.Contains(Achievement.Calculate(new TournamentResults(Tournament.GetTournament(3), won, 0)), a => a.GetIdName() == "DamageDealt100");
		// The same battle's results are counted a second time. DamageDealt100 was already reached
		// by the first count, so it is not reported again.
		Assert.DoesNotContain(Achievement.Calculate(new TournamentResults(Tournament.GetTournament(3), won, 0)), a => a.GetIdName() == "DamageDealt100");
	}

	[Fact]
	public void TournamentProgressStaysWithinTheLicenceAndAFinishedOneCanRestart()
	{
		Model.Player settings = player.personalSettings;
		// A new profile starts on tournament 1, and -1 marks that no battle of tournament 3 has
		// been won.
		Assert.Equal(1, settings.GetTournament());
		Assert.Equal(-1, settings.GetBattleWin(3));
		// Asking for a tournament past the last one is clamped to License.GetMaxTournament().
		settings.SetTournament(Tournament.NumberOfTournaments);
		Assert.Equal(License.GetMaxTournament(), settings.GetTournament());
		settings.WinTournament(3);
		settings.WinTournament(2);
		// Winning tournament 2 after tournament 3 leaves 3 as the won tournament, so the value
		// does not go back down.
		Assert.Equal(3, settings.GetWonTournament());
		Tournament.GetTournament(3);
		settings.SetBattleWin(3, 4);
		// After a restart, the battle win is cleared to -1 and a restart is flagged. The flag is
		// gone after the next GetTournament(3).
		settings.RestartTournament(3);
		Assert.Equal(-1, settings.GetBattleWin(3));
		Assert.True(settings.NeedRestartTournament(3));
		Tournament.GetTournament(3);
		Assert.False(settings.NeedRestartTournament(3));
	}

	[Fact]
	public void ASurvivalRunHealsByHalfABottleUpToFullAndEndsWithNothing()
	{
		Model.Player settings = player.personalSettings;
		settings.SurvivalLaunch();
		// Right after the launch the hit points are full, so the bottle is not used.
		Assert.False(settings.UseHealthBottle());
		settings.SetHitPointPercent(0.7f);
		// Worked case: 0.7 + 0.5 is capped at 1; next, 0.1 + 0.5 gives 0.6. The third call, at
		// 0.3, is refused.
		Assert.True(settings.UseHealthBottle());
		Assert.Equal(1, settings.GetHitPointPercent());
		settings.SetHitPointPercent(0.1f);
		Assert.True(settings.UseHealthBottle());
		Assert.Equal(0.6f, settings.GetHitPointPercent(), 3);
		settings.SetHitPointPercent(0.3f);
		Assert.False(settings.UseHealthBottle());
		// Through the run the gold stays at the survival starting money, and SurvivalEnd clears it
		// to 0.
		Assert.Equal(Model.Player.SURVIVAL_INITIAL_MONEY, settings.GetGold());
		settings.SurvivalEnd();
		Assert.False(settings.IsSurvivalLaunched());
		Assert.Equal(0, settings.GetGold());
	}

	[Theory]
	[InlineData(100, 5, 100, 5, true, -1)]
	[InlineData(100, 5, 50, 6, false, 1)]
	[InlineData(100, 5, 101, 6, false, 1)]
	[InlineData(100, 5, 101, 0, false, 0)]
	public void AnItemTooDearOffersTheGoldShopOnTheMissingMoneysTab(int gold, int crystals, int priceGold, int priceCrystals, bool enough, int tab)
	{
		// Rows: enough money shows no box. When the crystals are short the tab is 1, whether or
		// not the gold is short too. When only the gold is short (101 against 100, crystals 0) the
		// tab is 0.
		Assert.Equal(enough, Model.Price.checkEnoughMoney(new Model.Price(gold, crystals), new Model.Price(priceGold, priceCrystals)));
		DialogMessageBox offer = (DialogMessageBox)Object.FindObjectOfType(typeof(DialogMessageBox));
		Assert.Equal(enough, offer == null);
		if (!enough)
		{
			Assert.Equal("ShowGoldShop", offer.eventName);
			Assert.Same(cd, offer.handler);
			// The missing money's tab is stored in prefs, under the ServerShopTab node and the
			// Gold key. -1 would mean nothing was stored.
			Assert.Equal(tab, player.personalSettings.GetPrefs().GetNode("ServerShopTab").GetInt(TopMenuMODE.Gold.ToString(), -1));
		}
	}

	[Theory]
	[InlineData("normal_player", new[] { Weather.WeatherType.Rain, Weather.WeatherType.Wind, Weather.WeatherType.None })]
	[InlineData("alchemist", new[] { Weather.WeatherType.Wind, Weather.WeatherType.None })]
	[InlineData("warlock", new[] { Weather.WeatherType.Snow, Weather.WeatherType.None })]
	[InlineData("vampire", new[] { Weather.WeatherType.None })]
	public void EachLandHasItsWeather(string career, Weather.WeatherType[] types)
	{
		HashSet<Weather.WeatherType> seen = new HashSet<Weather.WeatherType>();
		// Scene.Start seeds the random generator with 1, so the 200 draws repeat from run to run.
		// Both sets are sorted, so only which types appear is compared, not how often.
		for (int i = 0; i < 200; i++)
			seen.Add(Weather.GenerateWeather(career).weatherType);
		Assert.Equal(types.OrderBy(t => t), seen.OrderBy(t => t));
	}
}
