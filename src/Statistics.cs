using UnityEngine;
using Model;

/// <summary>
/// The player's lifetime figures, kept in the "Statistic" node of the player's preferences.
/// </summary>
public class Statistics
{
	static Statistics instance;

	public int hits;
	public int battlesCount;
	public int winsCount;
	public int damageInflicted;
	public int downedHelmetsCount;
	public int destroyedSheildsCount;
	public int maxPVPRating;
	/// <summary>
	/// Seconds the game has run, counted when the figures are saved.
	/// </summary>
	public float timeInGame;

	protected float lastTime;

	public class Response
	{
	}

	public static Statistics Instance
	{
		get {
			if (instance == null)
			{
				instance = new Statistics();
			}
			return instance;
		}
	}

	/// <summary>
	/// Reads the figures saved for the current player.
	/// </summary>
	public Statistics()
	{
		Preferences node = CD.player.personalSettings.GetStatisticNode();
		hits = node.GetInt("hits");
		battlesCount = node.GetInt("battlesCount");
		winsCount = node.GetInt("winsCount");
		damageInflicted = node.GetInt("damageInflicted");
		downedHelmetsCount = node.GetInt("downedHelmetsCount");
		destroyedSheildsCount = node.GetInt("destroyedSheildsCount");
		maxPVPRating = node.GetInt("maxPVPRating");
		timeInGame = node.GetFloat("timeInGame", 0f);
		lastTime = Time.realtimeSinceStartup;
	}

	/// <summary>
	/// Counts the player's blow: a hit when it reached a target, its damage, and a downed helmet
	/// or destroyed shield.
	/// </summary>
	public void CountThisRound(RoundCalculator round)
	{
		if (round.GetTarget() != Model.Armor.Type.Count)
		{
			hits++;
		}
		damageInflicted += round.GetDamageMade();
		if (round.IsArmorBroken(Model.Armor.Type.Helm))
		{
			downedHelmetsCount++;
		}
		if (round.IsArmorBroken(Model.Armor.Type.Shield))
		{
			destroyedSheildsCount++;
		}
		Save();
	}

	public void CountBattle(BattleResults results, BattleKnight rival)
	{
		battlesCount++;
		if (results.IsLeftKnightWin())
		{
			winsCount++;
		}
		Save();
	}

	/// <summary>
	/// Sends the figures to the server as the player's personal statistics.
	/// </summary>
	public void LoadStatisticsOnServer()
	{
		Save();
		ServerQuery.SuccessAction<Response> onSuccess = (response, async) => {
		};
		string url = ServerGameSettings.getStatisticsUrl(CD.core.memberNo);
		CD.serverQuery.StartCoroutine(CD.serverQuery.GetResponse(url, onSuccess, MiniJSON.JsonEncode(this), false));
	}

	public void Save()
	{
		float now = Time.realtimeSinceStartup;
		timeInGame += now - lastTime;
		lastTime = now;

		Model.Player player = CD.player.personalSettings;
		Preferences node = player.GetStatisticNode();
		node.SetInt("hits", hits);
		node.SetInt("battlesCount", battlesCount);
		node.SetInt("winsCount", winsCount);
		node.SetInt("damageInflicted", damageInflicted);
		node.SetInt("downedHelmetsCount", downedHelmetsCount);
		node.SetInt("destroyedSheildsCount", destroyedSheildsCount);
		node.SetInt("maxPVPRating", maxPVPRating);
		node.SetFloat("timeInGame", timeInGame);
		player.Save();
	}
}
