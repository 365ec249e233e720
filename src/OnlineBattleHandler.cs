/*
 * Sends battle commands to the server as requests on the battle base URL, one path per action,
 * with a JSON body only for ability use.
 */
using UnityEngine;
using static Model.Abilities;

public class OnlineBattleHandler
{
	public static void StartBattle(long tournamentId, long opponentId)
	{
		// The path joins both ids with underscores, for example create_12_345 for tournament 12
		// and opponent 345.
		CD.serverQuery.SendRequest(
			ServerGameMessages.getBattleBaseUrl() +	"create_" + tournamentId + "_" + opponentId,
			null
		);
	}
	
	public static void NewRound()
	{
		CD.serverQuery.SendRequest(
			ServerGameMessages.getBattleBaseUrl() + "newRound", 
			null
		);
	}
	
	public static void BattleDisconnect()
	{
		CD.serverQuery.SendRequest(
			ServerGameMessages.getBattleBaseUrl() + "battleDisconnect", 
			null
		);
	}
	
	public static void LobbyDisconnect()
	{
		CD.serverQuery.SendRequest(
			ServerGameMessages.getBattleBaseUrl() + "lobbyDisconnect",
				null
		);
	}
	
	public class UsedAbility
	{
		public int index = 0;
		public string ability = string.Empty;
	}
	
	public static void SpendAbility(Ability ability)
	{
		Debug.LogError("SpendAbility");
		UsedAbility usedAbility = new UsedAbility();
		usedAbility.ability = ability.name;
		usedAbility.index = ability.position;

		// The body carries the ability's name and position.
		string value = MiniJSON.JsonEncode(usedAbility);
		CD.serverQuery.SendRequest(
			ServerGameMessages.getBattleBaseUrl() + "spendAbility",
			value
		);
	}
}
