/*
 * Results of a player-versus-player battle: the win flags and stars come from the battle, while
 * prize, bonus, experience and boost are fixed at zero and the tournament always counts as
 * complete.
 */
namespace Model
{
	public class TournamentResultsPVP : ITournamentResults
	{
		/// <summary>
		/// Set once by the constructor; every battle-based getter reads it.
		/// </summary>
		protected BattleResults _lastBattle;

		public TournamentResultsPVP(BattleResults battleResults)
		{
			_lastBattle = battleResults;
		}

		public bool isAbilitiesUsed()
		{
			return false;
		}

		public BattleResults lastBattle
		{
			get
			{
				return _lastBattle;
			}
		}

		public bool IsLeftKnightWin()
		{
			return lastBattle.IsLeftKnightWin();
		}

		public bool IsRightKnightWin()
		{
			return lastBattle.IsRightKnightWin();
		}

		public bool IsTournamentComplete()
		{
			return true;
		}

		public Price GetPrize()
		{
			return Price.zero;
		}

		public int GetStars()
		{
			return lastBattle.GetStars();
		}

		public Price GetBonusPrize()
		{
			return Price.zero;
		}

		public Title GetTitle()
		{
			UnityEngine.Debug.LogError("TODO Implement if need!");
			return null;
		}

		public int GetExp()
		{
			return 0;
		}

		public float GetGoldBoost()
		{
			return 0.0f;
		}
	}
}
