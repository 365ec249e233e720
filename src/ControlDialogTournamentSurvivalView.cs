/*
 * Shows the survival wave screen before a battle. It places the player's knight and the next rival
 * facing each other, shows a shield for each rival and displays the player's carried-over hit
 * points. It also lets the player spend a health bottle. Init must run first: it sets the
 * tournament and the selected rival index, which the knight models and shields depend on. Hit
 * points are shown by turning the saved fraction into damage on the left knight's battle model and
 * then animating the progress bar.
 */
using Model;
using Model.Statistic;
using UnityEngine;

public class ControlDialogTournamentSurvivalView : ControlDialog
{
	/// <summary>
	/// The two knight slots mirror each other. The left one is flipped by a negative Z scale, and
	/// the right one is turned by a left-to-right rotation.
	/// </summary>
	protected static readonly Vector3 leftKnightPos = new Vector3(-180f, -110f, 3f);
	protected static readonly Vector3 rightKnightPos = new Vector3(180f, -110f, 70.2f);
	protected static readonly Quaternion leftKnightRotation = Quaternion.identity;
	protected static readonly Quaternion rightKnightRotation = Quaternion.FromToRotation(Vector3.left, Vector3.right);
	protected static readonly Vector3 leftKnightScale = new Vector3(1f, 1f, -1f);
	protected static readonly Vector3 rightKnightScale = new Vector3(1f, 1f, 1f);
	
	public TopBar topBarPrefab;
	protected TopBar topBar;

    protected Tournament tournament;
    public CastleBackground castleBackground;

    public SpriteText name;
    public Knight knightPrefab;
    public GameObject shieldPrefab;
    public Layout shields;

    protected Knight leftKnight;
    protected Knight rightKnight;
    protected Model.Knight selectedKnight;
    protected int selectedKnightIndex;

    public SpriteLabel leftKnightTitle;
	public SpriteLabel leftKnightName;
	public UIProgressBarAnimated leftProgress;
	public ControlButtonTint healthBottleButton;
	public SpriteText healthBottleAmount;
	public AudioClip useHealthBottleAudio;

    public void Init(Tournament tournament)
	{
		this.tournament = tournament;
		topBar = (TopBar)Instantiate (topBarPrefab);

		Utils.SetParent (topBar.transform, transform);
		topBar.handler = gameObject;

		castleBackground.Init(tournament.GetCareer(), false);
        // The wave caption is built from the tournament level.
        name.Text = Locale.T("survival__wave", tournament.GetLevel());

        // Uses the same rule as the survival controller: the next rival is the saved win index
        // plus one, so -1 gives rival 0.
        selectedKnightIndex = CD.player.personalSettings.GetBattleWinSurvival(tournament.GetLevel()) + 1;
        selectedKnight = tournament.GetRivals()[selectedKnightIndex];
        CreateNewInstances();

        ShowRivalShields();
	}

    protected void ShowRivalShields()
    {
        Model.Knight[] rivals = tournament.GetRivals ();
		PlayerProfile player = CD.player;
        
		// Adds one shield per rival, in rival order. The layout is refreshed once after all of
		// them are added.
		for (int i = 0 ; i != rivals.Length ; i++) {
            GameObject shield = (GameObject)Instantiate(shieldPrefab);
			shield.transform.parent = shields.transform;
            shield.renderer.material.mainTexture = ControlShieldButton.GetShieldTexture(rivals[i]);
		}

		shields.Refresh();
	}

	protected void CreateNewInstances()
	{
		// Creates each knight, places it under this dialog, then applies its mirror scale.
		leftKnight = (Knight)Instantiate(knightPrefab, leftKnightPos, leftKnightRotation);
		Utils.SetParent(leftKnight.transform, transform);
		leftKnight.transform.localScale = leftKnightScale;
		
		rightKnight = (Knight)Instantiate(knightPrefab, rightKnightPos, rightKnightRotation);
		Utils.SetParent(rightKnight.transform, transform);
		rightKnight.transform.localScale = rightKnightScale;
		
		StrategyKnight strategyPlayer = new StrategyKnightPlayerTarget(new Weather());
		StrategyKnight strategyAI = new StrategyKnightAI();

		BattleKnight leftKnightModel = new BattleKnight(Model.Knight.GetKnight());
        BattleKnight rightKnightModel = new BattleKnight(tournament.GetRivals()[selectedKnightIndex]);

		// Each knight is given the other as its opponent. Strategies: the right knight gets the
		// player-target strategy and the left knight gets the AI strategy.
		rightKnight.Init(rightKnightModel, null, strategyPlayer, leftKnight, false);
		leftKnight.Init(leftKnightModel, null, strategyAI, rightKnight, false);
		
		// Applies the saved hit-point fraction before the controls read the left knight's hit
		// points.
		SetHitPointPercent(leftKnightModel, CD.player.personalSettings.GetHitPointPercent());
		InitControls(leftKnightModel, rightKnightModel);
	}

	protected void InitControls(BattleKnight leftKnightModel, BattleKnight rightKnightModel)
	{
		leftKnightName.Text = CD.player.name;
		leftKnightTitle.Text = leftKnightModel.knight.title;

		// Sets the bar value directly first, so the animated update that follows starts from the
		// current hit points.
		leftProgress.Value = leftKnight.knight.GetHitPointsPerCent();

		UpdateHitPoints();
		UpdateHealthBottleButton();
	}

	public void UpdateHitPoints()
	{
		leftProgress.AnimatedValue = leftKnight.knight.GetHitPointsPerCent();
	}
	
	public void UpdateHealthBottleButton()
	{
		var player = CD.player.personalSettings;

		// The displayed count is capped at 0–99. For example, 120 bottles shows "99".
		int count = Mathf.Clamp(player.GetHealthBottleAmount(), 0, 99);
		
        healthBottleAmount.Text = count.ToString();
		healthBottleButton.controlEnabled = (count == 0) ? false : true;
		
		// The bottle button is also disabled when the saved hit points are already full.
		if( player.GetHitPointPercent() == 1f)
		{
			healthBottleButton.controlEnabled = false;	
		}
	}

	private void SetHitPointPercent(Model.BattleKnight knightModel, float hitPointsPercent)
	{
        // Turns a fraction into damage taken. For example, 0.75 of 200 hit points gives (1 - 0.75)
        // × 200 = 50 damage.
        knightModel.damage = (1f - hitPointsPercent) * knightModel.GetHitPoints();
		UpdateHitPoints();
	}
	
    private void OnNextRival()
    {
        // Refreshes the selected rival from the index, then raises the default event for the
        // parent.
        selectedKnight = tournament.GetRivals()[selectedKnightIndex];
		RaiseEvent();
    }

	private void OnHealthBottleUsed()
	{
		var player = CD.player.personalSettings;
		
		// Only a successful bottle use plays the sound and applies the new saved fraction. After
		// that the button is checked again.
		if(player.UseHealthBottle())
		{
			AudioSourceWithFilts.PlayClipAtPointWithFilts(useHealthBottleAudio, transform.position, 1f);
			SetHitPointPercent(leftKnight.knight, player.GetHitPointPercent());
			UpdateHealthBottleButton();
		}
	}
}
