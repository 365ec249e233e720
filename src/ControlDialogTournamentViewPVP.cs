/*
 * Pre-battle PvP screen that shows both knights with their names, titles and the match score, and
 * takes part in the ready handshake through the match's ready state. Init builds the top menu and
 * background, creates the knights, subscribes to the ReadyState events and calls
 * ReadyState.Upgrade. An OnUpgrade event rebuilds any knight whose level has changed. OnReady
 * shows a waiting box whose cancel raises "UnReady", and a refused UnReady reopens that box. When
 * ReadyState completes, the dialog raises its event, and all four subscriptions are removed on
 * close.
 */
using System;
using UnityEngine;
using Model;

public class ControlDialogTournamentViewPVP : ControlDialog
{
	public TopMenu topMenuPrefab;
	protected TopMenu topMenu;
	public CastleBackground castleBackground;
	public SpriteText leftScore;
	public SpriteText rightScore;
	public Knight knightPrefab;
	protected Knight leftKnight;
	protected Knight rightKnight;
	public SpriteLabel leftKnightTitle;
	public SpriteLabel rightKnightTitle;
	public SpriteLabel leftKnightName;
	public SpriteLabel rightKnightName;
	public ControlButtonLocalized readyButton;
	private DialogMessageBox popupDialog;
	/// <summary>
	/// The knights face each other: the right one is turned from left to right, and the left one is
	/// mirrored by a negative z scale.
	/// </summary>
	protected static readonly Vector3 leftKnightPos = new Vector3(-180f, -110f, 3f);
	protected static readonly Vector3 rightKnightPos = new Vector3(180f, -110f, 70.2f);
	protected static readonly Quaternion leftKnightRotation = Quaternion.identity;
	protected static readonly Quaternion rightKnightRotation = Quaternion.FromToRotation(Vector3.left, Vector3.right);
	protected static readonly Vector3 leftKnightScale = new Vector3(1f, 1f, - 1f);
	protected static readonly Vector3 rightKnightScale = new Vector3(1f, 1f, 1f);
	public new void Init(string career)
	{
		this.topMenu = (TopMenu)UnityEngine.Object.Instantiate(this.topMenuPrefab);
		this.topMenu.Init(base.transform, base.transform.parent, TopMenuMODE.Outside, "Arena");
		this.castleBackground.Init(career, false);
		this.leftScore.Text = string.Empty + Match.Instance.playerWinCount;
		this.rightScore.Text = string.Empty + Match.Instance.enemyWinCount;
		this.CreateNewInstances();
		Match.Instance.ReadyState.OnUpgrade += new Action(this.Upgrade);
		Match.Instance.ReadyState.OnStarting += new Action(this.OnStarting);
		Match.Instance.ReadyState.OnStartCancelled += new Action(this.OnStartCancelled);
		Match.Instance.ReadyState.OnCompleted += new Action(this.StartBattle);
		Match.Instance.ReadyState.Upgrade();
	}
	protected override void OnDialogClose()
	{
		base.OnDialogClose();
		Match.Instance.ReadyState.OnUpgrade -= new Action(this.Upgrade);
		Match.Instance.ReadyState.OnStarting -= new Action(this.OnStarting);
		Match.Instance.ReadyState.OnStartCancelled -= new Action(this.OnStartCancelled);
		Match.Instance.ReadyState.OnCompleted -= new Action(this.StartBattle);
	}
	protected void CreateNewInstances()
	{
		// A knight is kept while its level matches the match model and destroyed otherwise; on the
		// first call both are null, so both are built.
		if (this.leftKnight != null && this.leftKnight.knight.knight.knightLevel != Match.Instance.playerKnight.knightLevel) {
			UnityEngine.Object.Destroy(this.leftKnight.gameObject);
			this.leftKnight = null;
		}
		if (this.rightKnight != null && this.rightKnight.knight.knight.knightLevel != Match.Instance.enemyKnight.knightLevel) {
			UnityEngine.Object.Destroy(this.rightKnight.gameObject);
			this.rightKnight = null;
		}
		// Note the order: the enemy is built first, then the player.
		BattleKnight enemyBattleKnight = new BattleKnight(Match.Instance.enemyKnight);
		BattleKnight playerBattleKnight = new BattleKnight(Match.Instance.playerKnight);
		// New BattleKnight models are made on every call, even for kept knights, where they only
		// feed the names and titles in InitControls.
		if (this.leftKnight == null) {
			this.leftKnight = (Knight)UnityEngine.Object.Instantiate(this.knightPrefab, leftKnightPos, leftKnightRotation);
			Utils.SetParent(this.leftKnight.transform, base.transform);
			this.leftKnight.transform.localScale = leftKnightScale;
			// The left knight uses a target strategy with default weather, and the right knight
			// uses an AI strategy.
			StrategyKnight leftStrategy = new StrategyKnightPlayerTarget(new Model.Weather());
			this.leftKnight.Init(playerBattleKnight, null, leftStrategy, this.leftKnight, false);
		}
		if (this.rightKnight == null) {
			this.rightKnight = (Knight)UnityEngine.Object.Instantiate(this.knightPrefab, rightKnightPos, rightKnightRotation);
			Utils.SetParent(this.rightKnight.transform, base.transform);
			this.rightKnight.transform.localScale = rightKnightScale;
			StrategyKnight rightStrategy = new StrategyKnightAI();
			this.rightKnight.Init(enemyBattleKnight, null, rightStrategy, this.rightKnight, false);
		}
		this.InitControls(playerBattleKnight, enemyBattleKnight);
	}
	protected void InitControls(BattleKnight leftKnightModel, BattleKnight rightKnightModel)
	{
		this.leftKnightName.Text = leftKnightModel.knight.displayName;
		this.rightKnightName.Text = rightKnightModel.knight.displayName;
		this.leftKnightTitle.Text = leftKnightModel.knight.title;
		this.rightKnightTitle.Text = rightKnightModel.knight.title;
	}
	private void Upgrade()
	{
		this.CreateNewInstances();
	}
	private void OnReady()
	{
		// The box's cancel is routed to UnReady through eventNameCancel on the next line.
		this.popupDialog = DialogMessageBox.ShowMessage("Gui/Dialogs/DialogCancel", base.gameObject, Locale.T("pvp_waiting_for_opponent"));
		this.popupDialog.eventNameCancel = "UnReady";
		Match.Instance.ReadyState.Ready();
	}
	private void UnReady()
	{
		// If UnReady refuses the cancel, OnReady shows the waiting box again and calls Ready
		// again.
		if (Match.Instance.ReadyState.UnReady()) {
			this.popupDialog = null;
		} else {
			this.OnReady();
		}
	}
	private void OnStarting()
	{
	}
	private void OnStartCancelled()
	{
	}
	private void StartBattle()
	{
		// Raised when ReadyState completes, through the StartBattle subscription made in Init.
		this.RaiseEvent();
	}
}
