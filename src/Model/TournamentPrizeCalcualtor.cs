/*
 * Picks a goblet for a tournament from the PrizeStats goblet table, using the entries at the
 * tournament's level.
 */
using UnityEngine;

namespace Model
{
	/**
	 * Returns prize for tournament (in coininc).
	 */
	public class TournamentPrizeCalcualtor
	{
		protected Tournament tournament;

		public enum Goblets
		{
			Silver,
			Golden,
			Brilliant,
			None
		}

		public TournamentPrizeCalcualtor(Player player, Tournament tournament)
		{
			this.tournament = tournament;
		}

		public Goblets GetGoblets()
		{
			int minimalHealth = 0;
			// Rows are tested from 2 down to 0; the first row whose entry at this level is below
			// minimalHealth decides the goblet, and if none is below, the result is None.
			if (PrizeStats.PrizeGoblet[2, tournament.GetLevel()] < minimalHealth)
			{
				return Goblets.Brilliant;
			}
			else if(PrizeStats.PrizeGoblet[1, tournament.GetLevel()] < minimalHealth)
			{
				return Goblets.Golden;
			}
			else if(PrizeStats.PrizeGoblet[0, tournament.GetLevel()] < minimalHealth)
			{
				return Goblets.Silver;
			}
			else
			{
				return Goblets.None;
			}
		}
	}
}
