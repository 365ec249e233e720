using Model;

/// <summary>
/// The player's score for the leaderboards: each won battle adds the experience it gave. It is
/// kept in the player's statistics; no leaderboard service is there to report it to.
/// </summary>
public class Leaderboards
{
	static Leaderboards instance;

	public static Leaderboards Instance
	{
		get {
			if (instance == null)
			{
				instance = new Leaderboards();
			}
			return instance;
		}
	}

	public void OnBattleFinished(TournamentResults results)
	{
		AddScore(results);
	}

	public void OnBattleSurvivalFinished(TournamentResultsSurvival results)
	{
		AddScore(results);
	}

	protected void AddScore(TournamentResultsBase results)
	{
		if (results.IsLeftKnightWin())
		{
			Model.Player player = CD.player.personalSettings;
			player.AddScore(results.GetExp());
			player.Save();
		}
	}
}
