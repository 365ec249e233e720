/*
 * Achievements that count or track per-battle figures taken from the knights' rounds: wins, aimed
 * rounds, hits on one armor piece, broken armor, and the best single-round damage.
 */
using System;

namespace Model.Statistic
{
	public class BattlesWon : AchievementNumerical
	{
		public BattlesWon(int amount) : base(amount)
		{
		}
		
		public override void OnBattleFinished(BattleResults results)
		{
			if (results.IsLeftKnightWin())
			{
				amount++;
			}
		}
	}
	public class DamageDealt : AchievementNumerical
	{
		public DamageDealt(int amount) : base(amount)
		{
		}
		
		public override void OnBattleFinished(BattleResults results)
		{
			// Keeps the best single-round damage, not a sum: with a stored 90 and rounds of 40 and
			// 120, the amount becomes 120.
			foreach (RoundCalculator round in results.GetLeftRounds())
			{
				int roundDamage = round.GetDamageMade();
				if (roundDamage > amount)
				{
					amount = roundDamage;
				}
			}
		}
	}
	// Blows made
	public class Accuracy : AchievementNumerical
	{
		public Accuracy(int amount) : base(amount)
		{
		}
		
		public override void OnBattleFinished(BattleResults results)
		{
			foreach (RoundCalculator round in results.GetLeftRounds())
			{
				if (round.target != Armor.Type.Count)
				{
					amount++;
				}
			}
		}
	}
	public class GotHitsIn : TitleArmorBased
	{
		public GotHitsIn(Armor.Type armor, int amount) : base(armor, amount)
		{
		}
		
		public override void OnBattleFinished(BattleResults results)
		{
			// Reads the right knight's rounds, unlike the win, damage and aim counters above,
			// which read the left knight's rounds.
			foreach (RoundCalculator round in results.GetRightRounds())
			{
				if (round.target == armor)
				{
					amount++;
				}
			}
		}
	}
	
	public class ArmorBroken : AchievementNumerical
	{
		public ArmorBroken(int amount) : base(amount)
		{
		}
		
		public override void OnBattleFinished(BattleResults results)
		{
			foreach (RoundCalculator round in results.GetRightRounds())
			{
				// Counts rounds, not pieces: a round that breaks two pieces adds one.
				if (round.IsAnyArmorBroken())
				{
					amount++;
				}
			}
		}
	}
}
