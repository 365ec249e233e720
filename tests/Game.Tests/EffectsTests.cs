/*
 * Checks ability effects one RoundCalculator round at a time. Each rider is built from the same
 * knight, whose lance always strikes for exactly 100. A rider may fire an ability before the hit,
 * and the result is compared with the same round between plain riders: a miss, the piece struck,
 * broken armour or the hit points left. Riders come from RoundRulesTests' helpers, so each starts
 * at the knight's full hit points with its round already begun.
 */
using Model;
using Model.Effects;
using Xunit;
using static Model.Armor.Type;
using static RoundRulesTests;

/// <summary>
/// Rounds through RoundCalculator between riders of one knight, some using an ability first, so a
/// round with an effect compares with the same round without it.
/// </summary>
public class EffectsTests
{
	/// <summary>
	/// Every Rider call reads this field, so reassigning it mid-test changes only riders built
	/// after that. xUnit makes a new instance for each test, so a reassignment never reaches
	/// another test.
	/// </summary>
	Model.Knight knight = RoundRulesTests.Knight(100);

	/// <summary>
	/// A null ability gives a plain rider. Otherwise the ability is used at once, before any hit,
	/// so its effect is in place when the round is calculated.
	/// </summary>
	BattleKnight Rider(string ability = null)
	{
		BattleKnight rider = RoundRulesTests.Rider(knight);
		if (ability != null) Use(rider, ability);
		return rider;
	}

	/// <summary>
	/// The rider gets a one-entry "normal" ability set, and that single entry is used. Several
	/// tests call this on a rider that is already wounded, so the effect starts from the hit points
	/// it has at that point.
	/// </summary>
	static void Use(BattleKnight rider, string ability)
	{
		rider.SetAbilities(new Abilities("normal", new[] { ability }));
		rider.UseAbility(rider.GetAbilities()[0]);
	}

	[Theory]
	[InlineData(null, "Ghost")]
	[InlineData("Ghost", null)]
	[InlineData(null, "FlashBomb")]
	public void GhostAndFlashBombMakeTheLanceMiss(string attacker, string defender)
	{
		// Ghost works from either side, while FlashBomb is only tried on the defender; in each row
		// the 100 chest hit counts as a miss.
		Assert.True(Hit(Rider(attacker), Rider(defender), Chest).Miss());
	}

	[Theory]
	[InlineData(null, "Magnet", Chest, Shield)]
	[InlineData(null, "LargeShield", Chest, Shield)]
	[InlineData(null, "LargeShield", Helm, Helm)]
	[InlineData("LaserTarget", null, Shield, Chest)]
	[InlineData("LaserTarget", "LargeShield", Chest, Chest)]
	public void ShieldEffectsMoveTheHit(string attacker, string defender, Model.Armor.Type aimed, Model.Armor.Type struck)
	{
		// The defender's Magnet or LargeShield pulls a chest aim onto the shield, but a helm aim
		// stays on the helm. The attacker's LaserTarget turns a shield aim onto the chest and
		// keeps the chest even against LargeShield.
		Assert.Equal(struck, Hit(Rider(attacker), Rider(defender), aimed).GetTarget());
	}

	[Theory]
	[InlineData("Gallop")]
	[InlineData("LongLance")]
	[InlineData("ExplodeLance")]
	[InlineData("Invisible")]
	public void AttackingEffectsHitHarder(string ability)
	{
		// Two fresh defenders start from the same full hit points. One takes a plain hit and the
		// other the ability's hit, so any difference comes from the ability alone.
		BattleKnight plain = Rider(), struck = Rider();
		Hit(Rider(), plain, Chest);
		Hit(Rider(ability), struck, Chest);
		Assert.True(struck.GetHitPoints() < plain.GetHitPoints());
	}

	[Fact]
	public void ArmorBreakingBreaksTheStruckPiece()
	{
		// A plain 100 hit leaves the shield whole, so the break in the second hit comes from
		// ArmorBreaking.
		Assert.False(Hit(Rider(), Rider(), Shield).IsArmorBroken(Shield));
		Assert.True(Hit(Rider("ArmorBreaking"), Rider(), Shield).IsArmorBroken(Shield));
	}

	[Fact]
	public void StoneArmorTakesNoFurtherDamage()
	{
		BattleKnight stone = Rider();
		// The first plain hit wounds the rider before StoneArmor is used, so the hit points saved
		// here are those of a wounded rider, not its full value.
		Hit(Rider(), stone, Shield);
		float hitPoints = stone.GetHitPoints();
		Use(stone, "StoneArmor");
		// The next two hits change nothing: neither ArmorBreaking on the shield nor a plain chest
		// hit lowers the hit points or takes the shield off.
		Hit(Rider("ArmorBreaking"), stone, Shield);
		Hit(Rider(), stone, Chest);
		Assert.Equal(hitPoints, stone.GetHitPoints());
		Assert.False(stone.isArmorRemoved(Shield));
	}

	[Fact]
	public void MagicShieldTurnsAShieldHitOnTheAttacker()
	{
		BattleKnight attacker = Rider(), mage = Rider("MagicShield");
		Hit(attacker, mage, Shield);
		// The knight's own GetHitPoints is the full value a fresh rider starts with. The mage
		// stays at it, while the attacker drops below it.
		Assert.Equal(knight.GetHitPoints(), mage.GetHitPoints());
		Assert.True(attacker.GetHitPoints() < knight.GetHitPoints());
	}

	[Fact]
	public void FastLanceMakesTheRivalMissOnceItHasLanded()
	{
		BattleKnight samurai = Rider("FastLance"), rival = Rider();
		// Before the samurai has struck, the rival's hit lands. Once the samurai's FastLance hit
		// is in, the rival's next hit misses.
		Assert.False(Hit(rival, samurai, Chest).Miss());
		Hit(samurai, rival, Chest);
		Assert.True(Hit(rival, samurai, Chest).Miss());
	}

	[Fact]
	public void DisarmTakesTheRivalsLanceForTheRound()
	{
		BattleKnight rival = Rider();
		Hit(Rider("Disarm"), rival, Chest);
		Assert.True(Hit(rival, Rider(), Chest).Miss());
		// Ending one round and beginning the next gives the lance back, so the same rival's next
		// hit lands.
		rival.OnEndRound();
		rival.OnBeginRound();
		Assert.False(Hit(rival, Rider(), Chest).Miss());
	}

	[Fact]
	public void SamuraiKeepsOneHitPointAndTheSaddle()
	{
		// With a 1000 lance, a plain chest hit dismounts an ordinary rider. The samurai is built
		// after the reassignment, so it faces the same hit.
		knight = RoundRulesTests.Knight(1000);
		BattleKnight samurai = Rider("Samurai");
		Assert.True(Hit(Rider(), Rider(), Chest).IsKnightDismounted());
		Assert.False(Hit(Rider(), samurai, Chest).IsKnightDismounted());
		// The precision of 2 compares the hit points to two decimal places, so the samurai is left
		// with 1.00.
		Assert.Equal(1, samurai.GetHitPoints(), 2);
	}

	[Fact]
	public void KamikazeHitsHarderAndTakesItsOwnHit()
	{
		BattleKnight kamikaze = Rider("Kamikaze"), plain = Rider(), struck = Rider();
		Hit(Rider(), plain, Chest);
		// Kamikaze is both the attacker here and the rider that loses hit points, which is checked
		// below against the knight's full value.
		Hit(kamikaze, struck, Chest);
		Assert.True(struck.GetHitPoints() < plain.GetHitPoints());
		Assert.True(kamikaze.GetHitPoints() < knight.GetHitPoints());
	}

	[Fact]
	public void VampirismHealsByTheHitItLands()
	{
		BattleKnight vampire = Rider();
		Hit(Rider(), vampire, Chest);
		float wounded = vampire.GetHitPoints();
		Use(vampire, "Vampirism");
		// The wounded vampire strikes a fresh rider, and the hit it lands raises its own hit
		// points above the wounded value saved before.
		Hit(vampire, Rider(), Chest);
		Assert.True(vampire.GetHitPoints() > wounded);
	}

	[Fact]
	public void RepairAllClearsArmourDamage()
	{
		BattleKnight rider = Rider();
		Hit(Rider(), rider, Shield);
		// A plain shield hit leaves at least one live Damage effect on the rider; after RepairAll,
		// none of its Damage effects is alive.
		Assert.Contains(rider.GetEffects<Damage>(), d => d.IsAlive());
		Use(rider, "RepairAll");
		Assert.DoesNotContain(rider.GetEffects<Damage>(), d => d.IsAlive());
	}
}
