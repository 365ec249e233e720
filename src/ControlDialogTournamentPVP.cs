/*
 * Runs the PvP tournament loop. It loads the "battle" level and shows the tournament view, and
 * moves to the "battlePVP" level when OnBothReady is called. On OnBattleFinished, it records the
 * result, updates the match score and shows the prize dialog. Closing the prize dialog fades the
 * camera, closes the prize and battle dialogs and shows the tournament view again, so the loop
 * repeats until OnMainMenu ends the match. Each Close method checks its reference and then clears
 * it, so a second call does nothing.
 */
using System;
using UnityEngine;
using Model;

public class ControlDialogTournamentPVP : ControlDialog
{
	public ControlDialogTournamentViewPVP tournamentViewPrefab;
	public ControlDialogPrizePVP prizePrefab;
	public ControlDialogShops shopsDialogPrefab;
	protected ControlDialogBattle battle;
	protected ControlDialogPrizePVP prizeDialog;
	protected ControlDialogTournamentViewPVP tournamentView;
	protected ControlDialogShops shopsDialog;
	protected Model.Statistic.Achievement[] achievements;
	protected Model.TournamentResultsPVP tournamentResults;
	public TutorialBase armorShopTutorial;
	public ControlDialogTournamentPVP() : base()
	{
	}
	public void Init()
	{
		this.ShowTournamentDialog();
	}
	protected void ShowTournamentDialog()
	{
		LoadDialogLevel("battle", delegate (ControlDialog d) {
			// The old view is closed inside the load callback, once the level has loaded.
			this.CloseTournamentDialog();
			this.tournamentView = this.tournamentViewPrefab.CreateInstance <ControlDialogTournamentViewPVP>(this.gameObject);
			this.tournamentView.Init(Match.Instance.careerBackground);
		}, true);
	}
	protected void CloseTournamentDialog()
	{
		if (this.tournamentView != null) {
			this.tournamentView.CloseDialog();
			this.tournamentView = null;
		}
	}
	public void OnBothReady()
	{
		this.CloseTournamentDialog();
		this.ShowBattleDialog();
	}
	protected override void OnDialogClose()
	{
		base.OnDialogClose();
	}
	public void ShowShopsDialog(Action<ControlDialogShops> initProc)
	{
		Debug.Log("ShowShopsDialog");
		CameraFade.Instance.FadeOutIn(delegate {
			this.CloseTournamentDialog();
			this.CloseShopsDialog();
			this.shopsDialog = this.shopsDialogPrefab.CreateInstance <ControlDialogShops>(this.gameObject);
			// initProc configures the new shops dialog and must not be null.
			initProc(this.shopsDialog);
		});
	}
	public void CloseShopsDialog()
	{
		if (this.shopsDialog) {
			this.shopsDialog.CloseDialog();
			this.shopsDialog = null;
		}
	}
	protected void ShowBattleDialog()
	{
		LoadDialogLevel("battlePVP", delegate (ControlDialog d) {
			this.battle = (ControlDialogBattle)d;
			this.battle.Init(Match.Instance.playerKnight, Match.Instance.enemyKnight, Match.Instance.background, Match.Instance.enemyKnight.knightLevel, 0);
		}, true);
	}
	protected void CloseBattleDialog()
	{
		if (this.battle != null) {
			this.battle.CloseDialog();
			this.battle = null;
		}
	}
	public void OnBattleFinished(Control dlg)
	{
		this.tournamentResults = new Model.TournamentResultsPVP(this.battle.GetResults());
		// When no achievements were collected, the prize dialog gets an empty array rather than
		// null.
		if (this.achievements == null) {
			this.achievements = new Model.Statistic.Achievement[0];
		}
		this.SaveBattleResults();
		this.ShowPrizeDialog();
	}
	protected void SaveBattleResults()
	{
		Player personalSettings = CD.player.personalSettings;
		// Hit-point percent is set to 1 after every PvP battle, whatever the outcome.
		personalSettings.SetHitPointPercent(1f);
		// Each side's counter increments only when its own win check is true, and SaveScore runs
		// after both checks.
		if (this.tournamentResults.IsLeftKnightWin()) {
			Match.Instance.playerWinCount++;
		}
		if (this.tournamentResults.IsRightKnightWin()) {
			Match.Instance.enemyWinCount++;
		}
		Match.Instance.SaveScore();
	}
	public void ShowPrizeDialog()
	{
		this.prizeDialog = this.prizePrefab.CreateInstance <ControlDialogPrizePVP>(this.gameObject);
		this.prizeDialog.InitPVP(this.tournamentResults, this.achievements);
	}
	public void OnDialogPrizeClosing()
	{
		CameraFade.Instance.FadeOutIn(delegate {
			this.ClosePrizeDialog();
			this.CloseBattleDialog();
			// The tournament view is rebuilt, so its Init reads the updated win counts.
			this.ShowTournamentDialog();
		});
	}
	protected void ReportAchievements()
	{
		if (this.achievements != null) {
			Model.Statistic.Achievement.ReportAll();
			this.achievements = null;
		}
	}
	private void ClosePrizeDialog()
	{
		if (this.prizeDialog != null) {
			this.prizeDialog.CloseDialog();
			this.prizeDialog = null;
		}
	}
	public void OnMainMenu()
	{
		// OnBack also ends here, so every exit ends the match through EndGame.
		Match.Instance.EndGame();
	}
	public void OnBack()
	{
		this.OnMainMenu();
	}
	public void OnReturn()
	{
		// Any open shops dialog closes immediately, before the fade that brings back the
		// tournament view.
		this.CloseShopsDialog();
		CameraFade.Instance.FadeOutIn(delegate {
			this.ShowTournamentDialog();
		});
	}
	protected void OnMagicShop()
	{
		Debug.LogError("DEPRECATED!");
	}
	protected void OnArmorShop()
	{
		Debug.LogError("DEPRECATED!");
	}
	protected void OnGoldShop()
	{
		Debug.LogError("DEPRECATED!");
	}
}
