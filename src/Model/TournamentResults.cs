/*
 * Computes the gold prize for one won career battle from the tournament level, the battle's
 * position in the tournament, its stars, a boss bonus and the farming coefficient.
 */
using UnityEngine;

namespace Model
{
	public class TournamentResults : TournamentResultsBase, ITournamentResults
	{
		private int crystals;
		private Preferences prefs;

		public TournamentResults(Tournament tournament, BattleResults lastBattle, int battleNo)
			: base(tournament, lastBattle, battleNo)
		{
			Log.TODO("TODO get crystals if need");
		}

		public override Price GetPrize()
		{
			if (!lastBattle.IsLeftKnightWin())
			{
				return Price.zero;
			}

			int level = tournament.GetLevel();
			float[] battleShares = new float[] { 0.05f, 0.05f, 0.15f, 0.25f, 0.5f };
			float tournamentPrize = 500f * Mathf.Pow(1.24f, level - 1) * GetFarmingCoef();
			// battleNo indexes both this five-entry share table and the rivals list, so it must be
			// 0 to 4. Worked example: level 1, coefficient 1 and battle 4 give 500 × 0.5 / 25 = 10
			// units; 3 stars raise that to 11, so the prize is 275 gold, or 550 against a boss.
			float prizeUnits = tournamentPrize * battleShares[battleNo] / 25f;

			int stars = lastBattle.GetStars();
			if (stars > 1)
			{
				prizeUnits *= 1f + 0.05f * (stars - 1);
			}

			int gold = Mathf.RoundToInt(prizeUnits) * 25;
			if (tournament.GetRivals()[battleNo].boss)
			{
				gold *= 2;
			}

			return new Price(gold, crystals);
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
