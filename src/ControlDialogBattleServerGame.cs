/*
 * Runs the server (online PvP) version of the battle dialog. ShowRoundDialog picks the opponent's
 * strategy from the server protocol: a bot plays its own strategy here, and a human opponent is
 * driven by the remote PvP strategy. It then starts the round on copies of both knights. After the
 * battle, PvP quest objectives are updated from the result and from the armor taken off the right
 * knight. Leaving to the main menu or the map raises "OnEndBattle".
 */
using Model;
using System;
using UnityEngine;


public class ControlDialogBattleServerGame : ControlDialogBattle
{
    protected override void ShowRoundDialog()
    {
        MusicPlay();
        // The prefab must produce a ControlDialogRoundPVP, because the instance is cast to that
        // type and InitPVP is called on it.
        roundDialog = (ControlDialogRoundPVP)roundPrefab.CreateInstance(gameObject);
        ControlDialogRoundPVP dialog = (ControlDialogRoundPVP)roundDialog;

        // The round gets the Clone() results, kept in the battle-copy fields, rather than
        // leftKnight and rightKnight themselves.
        leftKnightBattleCopy = leftKnight.Clone();
        rightKnightBattleCopy = rightKnight.Clone();

        StrategyKnight player = new StrategyKnightPlayerLocalPVP(weatherEffect.Weather);

        StrategyKnight opponent = null;

        // ConfigureState must be a MatchConfigureStateServerProtocol here, since protocol is used
        // below without a null check.
        var protocol = Match.Instance.ConfigureState as MatchConfigureStateServerProtocol;

        // A bot opponent's moves come from its own strategy object. Otherwise the moves of the
        // remote human come through StrategyKnightPlayerRemotePVP.
        if (protocol.IsBot())
        {
            opponent = protocol.opponent.GetStrategy();
        }
        else
        {
            opponent = new StrategyKnightPlayerRemotePVP();
        }

        // Battle logging is turned on only for battles that are not sync battles.
        bool logBattle = !protocol.IsSync();

        // The last arguments mark the first round (results has no rounds yet) and whether to log.
        dialog.InitPVP(leftKnightBattleCopy, rightKnightBattleCopy,
                        player, opponent,
                        leftScores, rightScores,
                        career, results.GetRoundsCount() == 0, logBattle);
    }

    public override void OnMainMenu()
    {
        // Disconnects from the online battle before ending it, and plays the statistics view's
        // return animation if that view exists.
        OnlineBattleHandler.BattleDisconnect();

        ControlDialogServerStatisticsView statView = FindObjectOfType(typeof(ControlDialogServerStatisticsView)) as ControlDialogServerStatisticsView;
        if (statView != null)
        {
            statView.AnimationReturn();
        }

        RaiseEvent(this, "OnEndBattle");
    }

    public override void OnReturnToMap()
    {
        RaiseEvent(this, "OnEndBattle");
    }

    /// <summary>
    /// Runs the base objectives first. A win then counts toward the objective for the opponent's
    /// career; any career name other than the three listed counts for nothing.
    /// </summary>
    protected override void UpdateQuestObjectives()
    {
        base.UpdateQuestObjectives();

        if (results.IsLeftKnightWin())
        {
            switch (rightKnight.knight.career.name)
            {
                case "warlock":
                    questObjectivesChecker.updateObjective(QuestObjectives.WarlocksPvPDefeatedCount, 1);
                    break;
                case "normal":
                    questObjectivesChecker.updateObjective(QuestObjectives.KnightsPvPDefeatedCount, 1);
                    break;
                case "paropank":
                    questObjectivesChecker.updateObjective(QuestObjectives.MechanicsPvPDefeatedCount, 1);
                    break;
            }
        }

        // Helm-break objectives count only in friend battles. The chest objective below counts in
        // any battle type, won or lost.
        if (CD.serverGame.battleType == ControlDialogServerGameRoot.BattleType.Friend)
        {
            if (rightKnight.isArmorRemoved(Model.Armor.Type.Helm))
            {
                questObjectivesChecker.updateObjective(QuestObjectives.FriendBreakHelm, 1);
                questObjectivesChecker.updateObjective(QuestObjectives.FriendBreakHelmCount, 1);
            }
        }

        if (rightKnight.isArmorRemoved(Model.Armor.Type.Chest))
        {
			Debug.LogError("armor break");
            questObjectivesChecker.updateObjective(QuestObjectives.BreakChestPvPCount, 1);
        }
    }

    protected override void BattleFinished()
    {
        // Logs the same analytics event after every server battle, whatever its battle type.
        base.BattleFinished();
        Analytics.Instance.google.LogEvent("Player", "Friend", "Battle", 1);
        ControlDialogServerStatisticsView statView = FindObjectOfType(typeof(ControlDialogServerStatisticsView)) as ControlDialogServerStatisticsView;
        if (statView != null)
        {
            statView.AnimationReturn();
        }
    }

}
