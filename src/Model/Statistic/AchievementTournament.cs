/*
 * Base for achievements that count only battles at one tournament level; Kiss counts the left
 * knight's rounds for which IsKnightDismounted is true.
 */
namespace Model.Statistic
{
	/*
	 * Achievments in tournament.
	*/
	abstract public class AchievementTournament : AchievementNumerical
	{
		int tournament;
		
		abstract public void OnTournamentBattleFinished(BattleResults results);

		public AchievementTournament(int tournament, int requiredAmount) : base(requiredAmount)
		{
			this.tournament = tournament;
		}

		override public string GetIdName()
		{
			// For example, Kiss(3) gives KissTournament3Amount1.
			return this.GetType().Name + "Tournament" + tournament.ToString() + "Amount" + requiredAmount.ToString();
		}
		
		public override void OnBattleFinished(BattleResults results)
		{
			// Battles at other levels are ignored, and the TournamentResultsBase overload is not
			// overridden here, so it stays a no-op.
			if (tournament == results.GetTournamentLevel())
			{
				OnTournamentBattleFinished(results);
			}
		}
	}

	/*
	 * Made kiss all the lifetime.
	*/
	public class Kiss : AchievementTournament
	{
		public Kiss(int tournament) : base(tournament, 1)
		{
		}
	
		public override void OnTournamentBattleFinished(BattleResults results)
		{
			foreach (RoundCalculator round in results.GetLeftRounds())
			{
				if (round.IsKnightDismounted())
				{
					amount++;
				}
			}
		}
	}
}
