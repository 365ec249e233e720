namespace Model.Statistic
{
	/*
	 * Win Career Tournament with Nominee e.t.c. and Career Tournament with Survival rules (different achievements).
	 */
	public class CareerTournament : AchievementNumerical
	{
		string careerName;

		public CareerTournament(string careerName, int tournamentLevel) : base(tournamentLevel)
		{
			this.careerName = careerName;
		}

		public override void OnBattleFinished(TournamentResultsBase results)
		{
			// Counts only a fully completed tournament and keeps the highest level reached; lower
			// levels never reduce it.
			if (amount < results.GetTournament().GetLevel() && results.IsTournamentComplete())
			{
				amount = results.GetTournament().GetLevel();
			}
		}
		
		public override string GetIdName()
		{
			// Appends the career name after the level, for example "CareerTournament5Normal".
			return base.GetIdName() + careerName;
		}
	}
}
