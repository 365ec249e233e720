/*
 * Results for a survival tournament, built from all of its battles. The prize ignores battle
 * position and the farming coefficient, and the tournament's stars also choose a health fraction.
 */
using UnityEngine;

namespace Model
{
	public class TournamentResultsSurvival : TournamentResultsBase
	{
		private BattleResults[] battles;

		/// <summary>
		/// The battle array must not be empty, because its last element is read before the
		/// constructor body runs.
		/// </summary>
		public TournamentResultsSurvival(Tournament tournament, BattleResults[] battles, int battleNo)
			: base(tournament, battles[battles.Length - 1], battleNo)
		{
			this.battles = battles;
		}

		/// <summary>
		/// Hides the base method rather than overriding it, so a call through a
		/// TournamentResultsBase reference uses the base version.
		/// </summary>
		public new bool isAbilitiesUsed()
		{
			return false;
		}

		public override Price GetPrize()
		{
			if (!lastBattle.IsLeftKnightWin())
			{
				return Price.zero;
			}

			int level = tournament.GetLevel();
			float tournamentPrize = 500f * Mathf.Pow(1.24f, level - 1);
			// Example: level 1 with 2 stars gives 20 units × 1.05 = 21, so 525 gold, or 1050
			// against a boss.
			float prizeUnits = tournamentPrize / 25f;

			int stars = tournament.GetStars();
			if (stars > 1)
			{
				prizeUnits *= 1f + 0.05f * (stars - 1);
			}

			int gold = Mathf.RoundToInt(prizeUnits) * 25;
			if (tournament.GetRivals()[battleNo].boss)
			{
				gold *= 2;
			}

			int crystals = 0;
			return new Price(gold, crystals);
		}

		public float GetHealth()
		{
			if (!IsLeftKnightWin())
			{
				return 0f;
			}

			float[] healthByStars = new float[] { 0f, 0.05f, 0.2f, 0.5f };
			// The tournament's stars must be 0 to 3 to index this table.
			return healthByStars[tournament.GetStars()];
		}

		public override Price GetBonusPrize()
		{
			return Price.zero;
		}

		public override int GetExp()
		{
			return 0;
		}
	}
}
