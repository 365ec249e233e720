/*
 * Battle dialog for player-versus-player rounds. It builds the round dialog with a local player
 * strategy for the left knight and a remote one for the right. When the battle finishes, it tells
 * the match's round-start state. It also counts a broken opponent chest armor towards a PvP quest
 * objective.
 */
using UnityEngine;
using System;
using Model;

public class ControlDialogBattlePVP : ControlDialogBattle
{
	public ControlDialogBattlePVP() : base()
	{
	}
	protected override void ShowRoundDialog()
	{
		this.MusicPlay();
		this.roundDialog = this.roundPrefab.CreateInstance <ControlDialogRoundPVP>(this.gameObject);
		ControlDialogRoundPVP controlDialogRoundPVP = (ControlDialogRoundPVP)this.roundDialog;
		this.leftKnightBattleCopy = this.leftKnight.Clone();
		this.rightKnightBattleCopy = this.rightKnight.Clone();
		StrategyKnight localStrategy = new StrategyKnightPlayerLocalPVP(this.weatherEffect.Weather);
		StrategyKnight remoteStrategy = new StrategyKnightPlayerRemotePVP();
		// The salute flag is true only while no rounds are recorded yet, and battle logging is
		// always off for PvP rounds.
		controlDialogRoundPVP.InitPVP(this.leftKnightBattleCopy, this.rightKnightBattleCopy, localStrategy, remoteStrategy, this.leftScores, this.rightScores, this.career, this.results.GetRoundsCount() == 0, false);
	}
	protected override void BattleFinished()
	{
		Match.Instance.RoundStartState.BattleFinished();
		base.BattleFinished();
	}
	protected override void UpdateQuestObjectives()
	{
		base.UpdateQuestObjectives();
		Debug.Log("Update chests count");
		// Checked on the right knight, the opponent, after the base objectives have been updated.
		if (this.rightKnight.isArmorRemoved(Model.Armor.Type.Chest)) {
			this.questObjectivesChecker.updateObjective(QuestObjectives.BreakChestPvPCount, 1);
		}
	}
}
