/*
 * Battle dialog variant that reports an offline battle's outcome to the game server. A finished
 * battle posts the used abilities, a result code and quest objectives as JSON, and the server
 * response is wrapped into tournament results for CD.serverGame. Leaving through the main menu
 * posts a result of -1 and raises TryEndBattle without waiting for the reply.
 */
using System.Collections.Generic;
using UnityEngine;

public class ControlDialogOfflineBattle : ControlDialogBattle
{
	/// <summary>
	/// Payload encoded with MiniJSON for the offline results URL.
	/// </summary>
	private class Result
	{
		public int result;

		public List<QuestObjective> objectives;

		public List<Model.Abilities.Ability> spendAbilities;
	}

	public override void OnMainMenu()
	{
		ServerQuery.SuccessAction<ServerGameMessages.BattleFinishResponse> action = delegate
		{
		};
		string offlineBattleResultsUrl = ServerGameMessages.getOfflineBattleResultsUrl();
		Result result = new Result();
		result.spendAbilities = null;
		result.result = -1;
		StartCoroutine(CD.serverQuery.GetResponse<ServerGameMessages.BattleFinishResponse>(offlineBattleResultsUrl, action, MiniJSON.JsonEncode(result), false));
		RaiseEvent(this, "TryEndBattle");
	}

	protected override void UpdateQuestObjectives()
	{
		base.UpdateQuestObjectives();
		// Adds friend helm objectives on top of the base ones when the opponent's helm is off.
		if (rightKnight.isArmorRemoved(Model.Armor.Type.Helm))
		{
			questObjectivesChecker.updateObjective(QuestObjectives.FriendBreakHelm, 1);
			questObjectivesChecker.updateObjective(QuestObjectives.FriendBreakHelmCount, 1);
		}
	}

	/// <summary>
	/// Unlike the base version, this neither calls Statistics.CountBattle nor raises
	/// OnBattleFinished; the server callback passes the results on instead.
	/// </summary>
	protected override void BattleFinished()
	{
		if (results.IsLeftKnightWin())
		{
			CD.player.SyncAbilities(leftKnight.GetAbilities());
		}
		if (roundDialog != null)
		{
			roundDialog.battleFinished = true;
		}
		UpdateQuestObjectives();
		ServerQuery.SuccessAction<ServerGameMessages.BattleFinishResponse> action = delegate(ServerGameMessages.BattleFinishResponse response, ControlDialogAsync async)
		{
			Model.TournamentResultsServerGame tournamentResults = new Model.TournamentResultsServerGame(GetResults(), response.results);
			tournamentResults.usedAbilites = GetLeftKnight().GetAbilities().GetUsedAbilities();
			CD.serverGame.OnOfflineBattleFinished(tournamentResults);
		};
		string offlineBattleResultsUrl = ServerGameMessages.getOfflineBattleResultsUrl();
		Result result = new Result();
		result.spendAbilities = GetLeftKnight().GetAbilities().GetUsedAbilities();
		// A win is sent as 0, and any other outcome as 2.
		result.result = (results.IsLeftKnightWin() ? 0 : 2);
		result.objectives = objectives;
		StartCoroutine(CD.serverQuery.GetResponse<ServerGameMessages.BattleFinishResponse>(offlineBattleResultsUrl, action, MiniJSON.JsonEncode(result), true));
	}
}
