/*
 * Shared base for career and survival tournament results. It holds the tournament, the last battle
 * and that battle's index, and it scales prizes down when the player replays a level already won.
 */
using System.Collections.Generic;
using static Model.Abilities;
using Model.Statistic;

namespace Model
{
	public abstract class TournamentResultsBase : ITournamentResults
	{
		public readonly Tournament tournament;
		protected readonly BattleResults _lastBattle;

		protected int battleNo;

		public List<Ability> usedAbilites = new List<Ability>();
		public abstract Price GetPrize();

		public abstract Price GetBonusPrize();

		public abstract int GetExp();

		public TournamentResultsBase(Tournament tournament, BattleResults lastBattle, int battleNo)
		{
			this.tournament = tournament;
			_lastBattle = lastBattle;
			this.battleNo = battleNo;
		}

		public bool isAbilitiesUsed()
		{
			return usedAbilites.Count != 0;
		}


		public BattleResults lastBattle
		{
			get
			{
				return _lastBattle;
			}
		}

		public Tournament GetTournament()
		{
			return tournament;
		}

		public bool IsLeftKnightWin()
		{
			return lastBattle.IsLeftKnightWin();
		}

		protected float GetFarmingCoef()
		{
			var player = CD.player.personalSettings;

			// A tournament above the player's highest won level pays at the full rate.
			if (player.GetWonTournament() < tournament.GetLevel())
				return 1.0f;

			var knight = Knight.GetKnight();
			// Example: knight level 9 at tournament 4 gives a gap of 5 and a factor of 0.1; a gap
			// of 3 gives 0.4, a gap of 2 gives 0.5, and 1 or less gives 1.
			var difLevel = knight.knightLevel - tournament.GetLevel();
			if (difLevel > 4)
				return 0.1f;
			else if (difLevel > 3)
				return 0.2f;
			else if (difLevel > 2)
				return 0.4f;
			else if (difLevel > 1)
				return 0.5f;
			else
				return 1;	
		}

		public bool IsTournamentComplete()
		{
			// With five rivals, this is true only when battleNo is 4 and the left knight won.
			return (tournament.GetRivals().Length - 1 == battleNo && IsLeftKnightWin());
		}

		public float GetGoldBoost()
		{
			return 0.0f;
		}

		public Title GetTitle()
		{
			UnityEngine.Debug.LogError("TODO Implement if need!");
			return null;
		}
	}
}
