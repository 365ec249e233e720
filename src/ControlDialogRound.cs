/*
 * Runs the round screen around a ControlDialogFighters instance. Init creates the fighters dialog,
 * fills names, titles and hit-point bars, and sets the health bottle button. ShowCountDown plays a
 * countdown whose length delays OnStartFight, which starts both knights. The pause handlers keep
 * at most one pause dialog and pair each Pause with an UnPause on resume or exit. Most members go
 * through fightersDialog, so Init must run first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Model;

public class ControlDialogRound : ControlDialog
{
    public CastleBackground castleBackground;
    
    public ISpriteLabel leftKnightTitle, rightKnightTitle,
                        leftKnightName, rightKnightName;

    public Avatar leftAvatar, rightAvatar;

    public LayoutGrid amulets, amuletsOpponenta;

    public Sprite amuletPrefab;

    public UIProgressBarAnimated leftProgress, rightProgress;

    public ControlDialogFighters fightersPrefab;
    protected ControlDialogFighters fightersDialog;

    public ControlDialogPauseMenu pauseMenuPrefab;
    /// <summary>
    /// Non-null while the pause menu is shown; OnPauseMenu toggles on this.
    /// </summary>
    protected ControlDialog pauseMenuDialog;

    public ControlButtonTint healthBottleButton;
    public SpriteText healthBottleAmount;
    public GameObject countdown, countdownTutorial;
    public AudioClip intro, useHealthBottleAudio;
    public bool enablePauseMenu = true;

    public GameObject pauseButton, topBar;

    protected bool salut;
    protected bool fightStarted;

	/// <summary>
	/// Cleared in Init; while set, losing application focus does not open the pause menu.
	/// </summary>
	[HideInInspector] public bool battleFinished;
    private int healthBottlesUsed;
    /// <summary>
    /// Stored at the end of Init; ShowCountDown reads them for the extra delay.
    /// </summary>
    private BattleKnight player, rival;

    /// <summary>
    /// With salut, both strategies start in their idle-before-salut state; this is set before Init
    /// hands the strategies to the knights.
    /// </summary>
    public void InitPVE(BattleKnight player, BattleKnight rival, StrategyKnight leftStrategy, StrategyKnight rightStrategy, int leftScores, int rightScores, string career, bool salut)
    {
        if (salut)
        {
            leftStrategy.initialState = new Knight.States(leftStrategy.StateIdleBeforeSalut);
            rightStrategy.initialState = new Knight.States(rightStrategy.StateIdleBeforeSalut);
        }

        Init(player, rival, career, salut, leftStrategy, rightStrategy, false);

        ShowCountDown();

        InitAmulets();
    }

    public virtual void Init(BattleKnight player, BattleKnight rival, string career, bool salut, StrategyKnight leftKnightStrategy, StrategyKnight rightKnightStrategy, bool logBattle)
    {
        this.salut = salut;

        fightersDialog = (ControlDialogFighters)fightersPrefab.CreateInstance(gameObject);
        fightersDialog.Init(player, rival, leftKnightStrategy, rightKnightStrategy, logBattle, salut);

        castleBackground.InitNoMusic(career, false);

        InitControls(player, rival);

        UpdateHealthBottleButton();

        this.battleFinished = false;

        this.player = player;
        this.rival = rival;
    }

    /// <summary>
    /// The opponent list is empty, so only the player's amulets are laid out.
    /// </summary>
    protected virtual void InitAmulets()
    {
        var playerAmulets = CD.player.knight.amulets;
        var opponentAmulets = new List<string>();

        StartCoroutine(SetupAmulets(playerAmulets, opponentAmulets));
    }

    /// <summary>
    /// The opponent layout starts only after the player's has finished.
    /// </summary>
    protected IEnumerator SetupAmulets(List<string> playerAmulets, List<string> opponentAmulets)
    {
        yield return StartCoroutine(SetupAmulets(this, amulets, amuletPrefab, playerAmulets));
        yield return StartCoroutine(SetupAmulets(this, amuletsOpponenta, amuletPrefab, opponentAmulets));
    }

    /// <summary>
    /// Lays the amulets into the layout, run by owner, as copies of amuletPrefab.
    /// </summary>
    public static IEnumerator SetupAmulets(MonoBehaviour owner, Layout layout, Sprite amuletPrefab, List<string> amulets)
    {
        foreach (var amulet in amulets)
        {
            // Field index 1 is the icon key, so an entry without a ';' throws
            // IndexOutOfRangeException.
            var fields = amulet.Split(';');
            string icon = fields[1];
            var sprite = ResourcesCache.instance.Load(icon);

            var amuletObject = (GameObject)GameObject.Instantiate(amuletPrefab.gameObject);
            var control = amuletObject.GetComponent<Sprite>();
            control.SetTexture((Texture)sprite);
            var url = new CachedUrl(icon);
            // Each amulet waits for its URL and sprite load before being added, so amulets appear
            // one at a time in list order.
            yield return url.Load(Utils.SmallestSpriteSize);
            control.block = url;
            yield return owner.StartCoroutine(control.Load());
            layout.AddControl(amuletObject);
        }
    }
    

    /// <summary>
    /// The Unity null check returns when this component has already been destroyed. The tutorial
    /// countdown is used once and then nulled, so later calls show the standard one. With no
    /// AnimatedTexture the fight start is never scheduled.
    /// </summary>
    public void ShowCountDown()
    {
        if (this == null)
        {
            return;
        }
        
        GameObject countdownObject = null;
        if (countdownTutorial != null)
        {
            countdownObject = (GameObject)Instantiate(countdownTutorial);
            countdownTutorial = null;
        }
        else
        {
            countdownObject = (GameObject)Instantiate(countdown);
        }
        countdownObject.SetActive(true);
        var src = countdownObject.GetComponent<AudioSource>();
        if (src != null)
        {
            src.volume *= Music.volume;
            src.Play();
        }
        
        Utils.SetParent(countdownObject.transform,
                        gameObject.transform);

        var animatedTexture = countdownObject.GetComponent<AnimatedTexture>();
        if (animatedTexture != null)
        {
            Destroy(countdownObject, animatedTexture.length);
            // A 3 s countdown starts the fight after 3 s, or after 5 s when either knight has
            // enhanced set but isEnhanced not yet set.
            StartCoroutine(OnStartFight(animatedTexture.length + ((player.knight.enhanced && !player.knight.isEnhanced || rival.knight.enhanced && !rival.knight.isEnhanced) ? 2 : 0)));
        }
    }

    protected IEnumerator OnStartFight(float time)
    {
        yield return new WaitForSeconds(time);

        countdown.gameObject.active = false;

        OnStartFight();
    }

    public void OnStartFight()
    {
        fightStarted = true;
        
        (fightersDialog.GetLeftKnight()).StartFight();
        (fightersDialog.GetRightKnight()).StartFight();
    }

    public void OnStartFightAfterTutorial()
    {
        ShowCountDown();
    }

    /// <summary>
    /// An isEnhanced knight shows the other knight's title. The bars are first set without
    /// animation; UpdateHitPoints then animates them.
    /// </summary>
    protected void InitControls(BattleKnight leftKnightModel, BattleKnight rightKnightModel)
    {
        leftKnightName.Text = leftKnightModel.knight.displayName;
        rightKnightName.Text = rightKnightModel.knight.displayName;

        if (leftKnightModel.knight.isEnhanced)
        {
            leftKnightTitle.Text = rightKnightModel.knight.title;
        }
        else
        {
            leftKnightTitle.Text = leftKnightModel.knight.title;
        }

        if (rightKnightModel.knight.isEnhanced)
        {
            rightKnightTitle.Text = leftKnightModel.knight.title;
        }
        else
        {
            rightKnightTitle.Text = rightKnightModel.knight.title;
        }

        leftProgress.Value = fightersDialog.GetLeftKnight().knight.GetHitPointsPerCent();
        rightProgress.Value = fightersDialog.GetRightKnight().knight.GetHitPointsPerCent();

        UpdateHitPoints();
    }

    public ControlDialogFighters Fighters
    {
        get
        {
            return fightersDialog;
        }
    }

    public void OnRevert()
    {
        RaiseEvent(this, "OnRevert");
    }

    /// <summary>
    /// Any positive HP shows at least 2%, so 0.005 displays as 0.02; zero or negative values pass
    /// unchanged.
    /// </summary>
    private float CalcVisibleHP(float realHP)
    {
        return realHP <= 0 ? realHP : Mathf.Max(realHP, 0.02f);
    }

    public void UpdateHitPoints()
    {
        leftProgress.AnimatedValue = CalcVisibleHP(fightersDialog.GetLeftKnight().knight.GetHitPointsPerCent());
        rightProgress.AnimatedValue = CalcVisibleHP(fightersDialog.GetRightKnight().knight.GetHitPointsPerCent());

        UpdateHealthBottleButton();
    }

    public void OnRoundFinished()
    {
        RaiseEvent(this, "OnRoundFinished");
    }

    protected override void OnDialogClose()
    {
        base.OnDialogClose();
        fightersDialog.CloseDialog();
    }

    public void OnPauseMenu()
    {
        if (pauseMenuDialog == null) OnPause();
        else OnResume();
    }

    /// <summary>
    /// Opens the pause menu when called with false, the menu is enabled, none is shown and the
    /// battle is not over. If the fade blocks input, the call is deferred to OnUnblocked.
    /// </summary>
    protected void OnApplicationPause(bool focus)
    {
        if ((!focus) && (enablePauseMenu) && (pauseMenuDialog == null) && (!battleFinished))
        {
            if (!CameraFade.Instance.IsInputBlocked())
                OnPause();
            else
                CameraFade.Instance.OnUnblocked += OnPause;
        }
    }

    protected void ShowPauseDialog()
    {
        HidePauseDialog();

        pauseMenuDialog = pauseMenuPrefab.CreateInstance(gameObject);
    }

    protected void HidePauseDialog()
    {
        if (pauseMenuDialog)
        {
            pauseMenuDialog.CloseDialog();
            pauseMenuDialog = null;
        }
    }

    /// <summary>
    /// Unsubscribing first means a deferred subscription fires only once.
    /// </summary>
    public virtual void OnPause()
    {
        CameraFade.Instance.OnUnblocked -= OnPause;
        ShowPauseDialog();
        ControlCheckBoxPause.Pause();
    }

    public virtual void OnResume()
    {
        ControlCheckBoxPause.UnPause();
        HidePauseDialog();
    }

    public void OnReturnToMap()
    {
        ControlCheckBoxPause.UnPause();
        HidePauseDialog();
        RaiseEvent(this, "OnReturnToMap");
    }

    public void OnMainMenu()
    {
        ControlCheckBoxPause.UnPause();
        HidePauseDialog();
        RaiseEvent(this, "OnMainMenu");
    }

    /// <summary>
    /// Saves the left knight's current HP percent to the player's settings before leaving.
    /// </summary>
    public void OnQuitSurvival()
    {
        Debug.LogError("DEPRECATED!");
        Debug.LogError("TODO make request to server");

        Model.Player personalSettings = CD.player.personalSettings;
        personalSettings.SetHitPointPercent(fightersDialog.GetLeftKnight().knight.GetHitPointsPerCent());

        ControlCheckBoxPause.UnPause();
        HidePauseDialog();
        RaiseEvent(this, "OnMainMenu");
    }

    /// <summary>
    /// The current HP percent is saved first; when UseHealthBottle succeeds, the stored percent is
    /// read back and applied to the left knight.
    /// </summary>
    void OnHealthBottleUsed()
    {
        Debug.LogError("DEPRECATED!");
        Debug.LogError("TODO make request to server");

        Model.Player personalSettings = CD.player.personalSettings;
        personalSettings.SetHitPointPercent(fightersDialog.GetLeftKnight().knight.GetHitPointsPerCent());

        if (CD.player.personalSettings.UseHealthBottle())
        {
            healthBottlesUsed++;
            AudioSourceWithFilts.PlayClipAtPointWithFilts(useHealthBottleAudio, transform.position);
            SetHitPointPercent(fightersDialog.GetLeftKnight().knight, personalSettings.GetHitPointPercent());
            UpdateHealthBottleButton();
        }
    }

    public int GetHealthBottlesUsed()
    {
        return healthBottlesUsed;
    }

    /// <summary>
    /// End result: enabled only when at least one bottle remains and the left knight is not at
    /// exactly full HP. The count shown is clamped, so 150 bottles display as 99.
    /// </summary>
    public void UpdateHealthBottleButton()
    {
        if (healthBottleButton == null) return;

        Model.Player personalSettings = CD.player.personalSettings;

        if (fightersDialog.GetLeftKnight().knight.GetHitPointsPerCent() != 1.0f)
        {
            healthBottleButton.controlEnabled = true;
        }

        int bottlesAmount = Mathf.Clamp(personalSettings.GetHealthBottleAmount(), 0, 99);
        healthBottleAmount.Text = bottlesAmount.ToString();
        healthBottleButton.controlEnabled = bottlesAmount == 0 ? false : true;
        if (fightersDialog.GetLeftKnight().knight.GetHitPointsPerCent() == 1.0f)
        {
            healthBottleButton.controlEnabled = false;
        }
    }

    /// <summary>
    /// Damage is the missing share of max HP: 0.75 of 200 HP gives 50 damage.
    /// </summary>
    private void SetHitPointPercent(Model.BattleKnight knightModel, float hitPointsPercent)
    {
        knightModel.damage = (1.0f - hitPointsPercent) * knightModel.knight.GetHitPoints();
        UpdateHitPoints();
    }

    private void HideTopBar()
    {
        if (topBar != null) {
            topBar.SetActive(false);
        }
    }

    public void OnDemoFinished()
    {
    }

    protected void OnUseAbility(string ability)
    {
    }

	/// <summary>
	/// Drops any deferred pause so the singleton never calls into a destroyed dialog.
	/// </summary>
	void OnDestroy()
	{
        CameraFade.Instance.OnUnblocked -= OnPause;
	}

    protected void OnPlayAbilityInvalidSound()
    {
    }
}
