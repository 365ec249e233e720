/*
 * Stages a joust between two knight views, keeps one RoundCalculator per side, and drives the
 * camera zoom and the time scale from the horizontal gap between the riders. Init stores both
 * battle models, builds the calculators, replaces the knight instances, sets up the ability
 * toolbar, begins the round and refreshes effect views. Update reads the knights and calculators,
 * so it stays idle until Init has run. Each landed lance contact goes through Hit, which lets
 * CalculateHitResult decide and store the outcome before UpdateHitView shows armor loss,
 * dismounts, sounds and effects. Abilities from either side pass a per-side use budget before
 * being applied to the model.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Model;
using UnityEngine;

public class ControlDialogFighters : ControlDialog
{
    /// <summary>
    /// Time scale for slow motion near the clash, during a fatality, and after FreezeCamera.
    /// </summary>
    const float slowTime = 0.15f;
    public Transform abilities;

    /// <summary>
    /// One damper for every MoveDefaultCamera call, so the camera eases toward each frame's target
    /// instead of jumping.
    /// </summary>
    protected SmoothDampVector3 cameraDamp = new SmoothDampVector3(0.2f);

    public Knight knightPrefab;

    public Layout leftEffects, rightEffects;

    public ControlDialogAbilitiesBattle abilitiesToolbar;

    public bool allowUseAbilityForTutorial;

    protected Vector3 toolbarPosition;

    /// <summary>
    /// Built by CreateNewInstances and cleared by RemoveOldInstances; Update treats a null
    /// rightKnight as "no knights yet".
    /// </summary>
    protected Knight leftKnight, rightKnight;

    protected Model.BattleKnight leftKnightModel, rightKnightModel;

    protected Model.Effects.Effect effect;

    protected int finishedKnights;

    protected bool roundStarted;

    /// <summary>
    /// Left describes the left knight attacking the right one. Both start with target
    /// Armor.Type.Count, read here as "no hit landed"; CalculateHitResult swaps in a new calculator
    /// when a hit lands.
    /// </summary>
    protected RoundCalculator leftRoundCalculator, rightRoundCalculator;

    protected Camera defaultCamera;

    public AudioClip hitArmor, hitShield, hitHelmet, missHit, useAbilityAudio;

    /// <summary>
    /// fatality forces slow time every frame; moveFinished ends the round, resets the time scale to
    /// 1 and blocks player abilities; isMissSoundPlayed keeps the miss sound to one play.
    /// </summary>
    protected bool fatality, moveFinished, reverting, isMissSoundPlayed;

    /// <summary>
    /// CameraHeight is the default orthographic size and the vertical clamp bound; CameraWidth is
    /// set in Awake and bounds the camera horizontally.
    /// </summary>
    protected int CameraHeight = 160,
                    CameraWidth;

    /// <summary>
    /// The knights spawn 360 units apart on x, so the gap starts above Update's 260 threshold and
    /// shrinks through its bands as they charge.
    /// </summary>
    protected static readonly Vector3 leftKnightPos = new Vector3(-180.0f, -110, 3.0f),
                        rightKnightPos = new Vector3(180.0f, -110, 70.2f);

    /// <summary>
    /// Turning from left to right is a 180 degree rotation, so the right knight faces back toward
    /// the left one.
    /// </summary>
    protected static readonly Quaternion leftKnightRotation = Quaternion.identity,
                        rightKnightRotation = Quaternion.FromToRotation(Vector3.left, Vector3.right);

    protected static readonly Vector3 leftKnightScale = new Vector3(1.0f, 1.0f, -1.0f), // Mirroring
                            rightKnightScale = new Vector3(1.0f, 1.0f, 1.0f);

    /// <summary>
    /// Ability uses allowed per side: 3 on old devices, 100 otherwise. TryUseAbility decrements on
    /// every attempt.
    /// </summary>
    private int leftMaxAbilities;
    private int rightMaxAbilities;

    private float timeFromStart;

    /// <summary>
    /// Returns the salut flag given to Init.
    /// </summary>
    public bool IsFirstStarted()
    {
        return salut;
    }

    public override void Awake()
    {
        base.Awake();

        // Zooming, clamping and centering all act on this camera, so Awake must run before Update
        // or Init.
        defaultCamera = GameObject.Find("/Camera/Main").camera;
        CameraWidth = (int)(CameraHeight * defaultCamera.aspect); // Чтобы без полосок на экране
        
        leftMaxAbilities = Utils.IsOldDevice() ? 3 : 100;
        rightMaxAbilities = leftMaxAbilities;
    }

    private bool salut;

    /// <summary>
    /// Order matters: the models must be set before the calculators and knight views are built, and
    /// the views must exist before the toolbar and the effect views use them. RemoveOldInstances
    /// first means a repeat Init replaces the knights instead of adding more.
    /// </summary>
    public virtual void Init(BattleKnight player, BattleKnight rival,
                                StrategyKnight strategyLeft, StrategyKnight strategyRight,
                                bool logBattle, bool salut)
    {
        this.salut = salut;
        
        rightKnightModel = rival;
        leftKnightModel = player;

        leftRoundCalculator = new RoundCalculator(player, rival, Model.Armor.Type.Count);
        rightRoundCalculator = new RoundCalculator(rival, player, Model.Armor.Type.Count);

        RemoveOldInstances();
        CreateNewInstances(strategyLeft, strategyRight, logBattle);
        
        
        InitAbilitiesToolbar();

        StartRound();
        UpdateEffectViews();
        
        timeFromStart = 0;
    }

    // Abilities Toolbar

    protected virtual void InitAbilitiesToolbar()
    {
        Abilities toolbarAbilities = leftKnightModel.GetAbilities();
        
        abilitiesToolbar.Init(this, toolbarAbilities, leftKnightModel.stealAbility, rightKnightModel.stealAbility);
    }

    private bool freezeCamera;
    /// <summary>
    /// Locks the zoom: LerpCameraParams returns early and the 140–200 band stops setting the size.
    /// MoveCameraToDefault still resets size and time scale.
    /// </summary>
    public void FreezeCamera()
    {
        freezeCamera = true;
        Time.timeScale = slowTime;
    }

    /// <summary>
    /// Bands by gap: above 260 default view; 200–260 zoom in gradually; 140–200 full zoom at size
    /// 80 with slow time; 120–140 the lerp runs with part above 1, which Mathf.Lerp clamps, so size
    /// stays 80 and time slowTime; below 120 the knights have passed and the view returns. The
    /// fatality and moveFinished checks run after the bands so they override them.
    /// </summary>
    protected virtual void Update()
    {
        // A round closed in this frame (by a message of the match) has removed its riders.
        if (ControlCheckBoxPause.IsPaused() || rightKnight == null)
        {
            return;
        }
        float distance = rightKnight.transform.position.x - leftKnight.transform.position.x;
        if (distance > 260)
        {
            MoveCameraToDefault();
        }
        else if (distance >= 200)
        {
            LerpCameraParams(260, 200);
        }
        else if (distance >= 140)
        {
            if (!freezeCamera)
                defaultCamera.orthographicSize = 80;
            Time.timeScale = slowTime;
        }
        else if (distance >= 120)
        {
            // Both targets still Count this close means neither lance struck, so the miss sound
            // plays, once for the dialog's life.
            if (leftRoundCalculator.target == Model.Armor.Type.Count && rightRoundCalculator.target == Model.Armor.Type.Count)
                if (!isMissSoundPlayed)
                {
                    AudioSourceWithFilts.PlayClipAtPointWithFilts(missHit, Vector3.zero);
                    isMissSoundPlayed = true;
                }

            LerpCameraParams(100, 120);
        }
        else
        {
            MoveCameraToDefault();
        }

        // Runs after the camera bands so a round that ends this frame has its time scale reset
        // below in the same frame.
        KnightMovingFinished();

        if (fatality)
        {
            Time.timeScale = slowTime;
        }
        if (moveFinished)
        {
            Time.timeScale = 1;
        }
    }

    /// <summary>
    /// Positive while the right knight is to the right of the left one; goes negative once they
    /// pass.
    /// </summary>
    public float GetDistanceBettwenKnights()
    {
        return rightKnight.transform.position.x - leftKnight.transform.position.x;
    }

    /// <summary>
    /// True once the gap is below 140 or either side has landed a hit; at a gap of 150 with no hits
    /// it is false.
    /// </summary>
    public bool IsAttackPointCrossed()
    {
        float distance = GetDistanceBettwenKnights();
        return (distance < 140 || leftRoundCalculator.target != Model.Armor.Type.Count || rightRoundCalculator.target != Model.Armor.Type.Count);
    }

    /// <summary>
    /// Size and time scale reset at once, but the position eases back to the origin through the
    /// damper.
    /// </summary>
    protected void MoveCameraToDefault()
    {
        defaultCamera.orthographicSize = CameraHeight;
        Time.timeScale = 1;
        MoveDefaultCamera(Vector3.zero);
    }

    /// <summary>
    /// part = (distance - from) / (to - from). With from 260, to 200 and a gap of 230, part is 0.5,
    /// giving size 120 and time scale 0.575. The camera aims at the midpoint between the two
    /// helmets at y -50.
    /// </summary>
    protected void LerpCameraParams(float from, float to)
    {
        if (freezeCamera)
        {
            Debug.Log("Camera locked");
            return;
        }
        float range = to - from;
        float distance = rightKnight.transform.position.x - leftKnight.transform.position.x;
        float part = (distance - from) / range;
        defaultCamera.orthographicSize = Mathf.Lerp(CameraHeight, 80, part);
        Time.timeScale = Mathf.Lerp(1f, slowTime, part);
        var leftPos = leftKnight.mesh.GetTransform(Model.Armor.Type.Helm).position;
        var rightPos = rightKnight.mesh.GetTransform(Model.Armor.Type.Helm).position;
        MoveDefaultCamera(new Vector3((leftPos.x + rightPos.x) * 0.5f, -50, 0));
    }

    /// <summary>
    /// Instant reset without damping, used on close and disable; the null check covers a camera
    /// that was never found.
    /// </summary>
    protected void RestoreCameraDefaults()
    {
        if (defaultCamera != null)
        {
            defaultCamera.orthographicSize = CameraHeight;
            Time.timeScale = 1;
            defaultCamera.transform.localPosition = Vector3.zero;
        }
    }

    /// <summary>
    /// Keeps the view edges inside ±CameraWidth and ±CameraHeight. With CameraWidth 240, aspect 1.5
    /// and size 80 the half-width is 120, so x is clamped to [-120, 120] and y to [-80, 80]. At the
    /// default size 160 both ranges shrink to 0, pinning the camera at the origin.
    /// </summary>
    protected void MoveDefaultCamera(Vector3 newPos)
    {
        Vector3 oldPos = defaultCamera.transform.localPosition;
        newPos = cameraDamp.Move(oldPos, newPos);
        
        float halfExtent = defaultCamera.orthographicSize * defaultCamera.aspect;
        newPos.x = Mathf.Clamp(newPos.x, -CameraWidth + halfExtent, CameraWidth - halfExtent);

        halfExtent = defaultCamera.orthographicSize;
        newPos.y = Mathf.Clamp(newPos.y, -CameraHeight + halfExtent, CameraHeight - halfExtent);

        defaultCamera.transform.localPosition = newPos;
    }

    protected override void OnDialogClose()
    {
        base.OnDialogClose();
        RemoveOldInstances();
        RestoreCameraDefaults();
    }

    protected override void OnDisable()
    {
        RestoreCameraDefaults();
    }

    public RoundCalculator GetRightRoundCalculator()
    {
        return rightRoundCalculator;
    }

    public RoundCalculator GetLeftRoundCalculator()
    {
        return leftRoundCalculator;
    }

    public void OnRestart()
    {
        RaiseEvent(this, "OnRestart");
    }

    /// <summary>
    /// moveFinished stops further FinishRound calls, restores the time scale on the next Update and
    /// blocks player abilities. The event is raised after a 0.5 s wait.
    /// </summary>
    protected virtual IEnumerator OnRevert()
    {
        leftKnight.EffectTimeStop();
        rightKnight.EffectTimeStop();
        moveFinished = true;
        reverting = true;

        yield return new WaitForSeconds(0.5f);
        RaiseOnRevert();
    }

    protected void RaiseOnRevert()
    {
        RaiseEvent(this, "OnRevert");
    }

    /// <summary>
    /// Fields are nulled at once because Destroy takes effect at the end of the frame, and Update
    /// relies on the null check.
    /// </summary>
    protected void RemoveOldInstances()
    {
        if (leftKnight != null)
        {
            Destroy(leftKnight.gameObject);
            leftKnight = null;
        }

        if (rightKnight != null)
        {
            Destroy(rightKnight.gameObject);
            rightKnight = null;
        }
    }

    /// <summary>
    /// Each knight's Init receives the other knight as its opponent, so both are instantiated
    /// before either is initialized.
    /// </summary>
    protected void CreateNewInstances(StrategyKnight leftStrategy, StrategyKnight rightStrategy, bool logBattle)
    {
        leftKnight = (Knight)Instantiate(knightPrefab, leftKnightPos, leftKnightRotation);
        Utils.SetParent(leftKnight.transform, transform);
        leftKnight.transform.localScale = leftKnightScale;

        rightKnight = (Knight)Instantiate(knightPrefab, rightKnightPos, rightKnightRotation);
        Utils.SetParent(rightKnight.transform, transform);
        rightKnight.transform.localScale = rightKnightScale;

        rightKnight.Init(rightKnightModel, this, rightStrategy, leftKnight, logBattle);
        leftKnight.Init(leftKnightModel, this, leftStrategy, rightKnight, logBattle);
    }

    /// <summary>
    /// Runs OnBeginRound on both models at most once per instance; nothing here clears
    /// roundStarted.
    /// </summary>
    protected void StartRound()
    {
        if (roundStarted)
            return;
        roundStarted = true;

        leftKnightModel.OnBeginRound();
        rightKnightModel.OnBeginRound();
    }

    /// <summary>
    /// Returns false when the hit is ignored, either because the attacker was already dismounted or
    /// because it missed, and true once the view is updated.
    /// </summary>
    public bool Hit(Armor armor, Weapon weapon)
    {
        RoundCalculator roundCalc = CalculateHitResult(armor, weapon);

        if (roundCalc == null)
            return false;

        UpdateHitView(roundCalc, armor, weapon.GetKnight());

        return true;
    }

    /// <summary>
    /// Builds a fresh calculator for the attacker against the struck armor piece. The attacker's
    /// stored calculator is replaced only after Calculate succeeds and it is not a miss, so misses
    /// leave target at Count.
    /// </summary>
    public virtual RoundCalculator CalculateHitResult(Armor armor, Weapon weapon)
    {
        RoundCalculator roundCalc = GetRoundCalculator(armor, weapon);

        Model.BattleKnight defender;
        RoundCalculator defenderRoundCalculator;
        if (weapon.GetKnight() == this.leftKnight)
        {
            defender = rightKnightModel;
            defenderRoundCalculator = this.rightRoundCalculator;
        }
        else
        {
            defender = leftKnightModel;
            defenderRoundCalculator = this.leftRoundCalculator;
        }

        // Reads the calculator of the side opposite the attacker; once that side has dismounted the
        // attacker, the attacker's later hits are ignored. A lance that has landed a hit touches
        // nothing more (Weapon.collided).
        if (defenderRoundCalculator.IsKnightDismounted())
        {
            return null; // Avoid Double HIT!
        }

        roundCalc.Calculate();

        if (roundCalc.Miss())
            return null;

        if (weapon.GetKnight() == this.leftKnight)
            this.leftRoundCalculator = roundCalc;
        else
            this.rightRoundCalculator = roundCalc;

        return roundCalc;
    }

    /// <summary>
    /// Effect views refresh first so reverts and steals apply before the visuals, sound and the
    /// UpdateHitPoints event.
    /// </summary>
    public virtual void UpdateHitView(RoundCalculator roundCalc, Armor armor, Knight attacker)
    {
        Model.BattleKnight defender = attacker == leftKnight ? rightKnightModel : leftKnightModel;
        UpdateEffectViews();

        ShowEffect(roundCalc, attacker, armor.GetKnight(), defender);

        PlaySounds(roundCalc, armor);

        RaiseEvent(this, "UpdateHitPoints");
    }

    public void PlaySounds(RoundCalculator calc, Armor armor)
    {
        if (calc.GetTarget() == Model.Armor.Type.Helm)
            AudioSourceWithFilts.PlayClipAtPointWithFilts(hitHelmet, armor.transform.position);
        else if (calc.GetTarget() == Model.Armor.Type.Shield)
            AudioSourceWithFilts.PlayClipAtPointWithFilts(hitShield, armor.transform.position);
        else
            AudioSourceWithFilts.PlayClipAtPointWithFilts(hitArmor, armor.transform.position);
    }

    /// <summary>
    /// brokenArmorList is indexed by Armor.Type; each nonzero entry removes that piece from the
    /// defender. A dismount becomes a fatality when the attacker's strategy used one. A real target
    /// is highlighted only when there was no dismount, and it always plays the attacker's hit
    /// effect.
    /// </summary>
    protected void ShowEffect(RoundCalculator roundCalc, Knight attackerView, Knight defenderView, Model.BattleKnight defender)
    {
        if (roundCalc.IsAnyArmorBroken())
        {
            int[] brokenArmorList = roundCalc.GetBrokenArmorList();

            for (int i = 0; i < brokenArmorList.Length; i++)
            {
                int isArmorBroken = brokenArmorList[i];
                if (isArmorBroken != 0)
                {
                    defenderView.RemoveArmor((Model.Armor.Type) i);
                }
            }
        }

        if (roundCalc.IsKnightDismounted())
        {
            if (attackerView.strategy.isUsedFatality())
            {
                fatality = true;
                defenderView.FatalityVictime(attackerView);
                attackerView.Fatality(attackerView);
            }
            else
            {
                defenderView.Dismount();
            }
        }
        else
        {
            if (roundCalc.GetTarget() != Model.Armor.Type.Count)
            {
                defenderView.HighLightArmor(roundCalc.GetTarget());
            }
        }

        if (roundCalc.GetTarget() != Model.Armor.Type.Count)
        {
            attackerView.EffectHit();
        }
    }

    /// <summary>
    /// Each side's View gets its own effect layout, its own knight, then its opponent. A revert
    /// flag from either side starts an OnRevert coroutine on every call that sees it. A left steal
    /// adds the ability to the player's toolbar, and a right steal removes it.
    /// </summary>
    protected void UpdateEffectViews()
    {
        var leftEffectView = new Model.Effects.View(leftEffects.transform, leftKnight, rightKnight);
        leftKnightModel.UpdateViews(leftEffectView);

        var rightEffectView = new Model.Effects.View(rightEffects.transform, rightKnight, leftKnight);
        rightKnightModel.UpdateViews(rightEffectView);

        if (leftEffectView.RevertTime || rightEffectView.RevertTime)
        {
            StartCoroutine(OnRevert());
        }

        if (leftEffectView.stealAbility != null)
        {
            leftKnightModel.stealAbility = leftEffectView.stealAbility;
            abilitiesToolbar.StealAbility(leftEffectView.stealAbility);
        }

        if (rightEffectView.stealAbility != null)
        {
            rightKnightModel.stealAbility = rightEffectView.stealAbility;
            abilitiesToolbar.LoseAbility(rightEffectView.stealAbility);
        }

        leftEffects.Refresh();
        rightEffects.Refresh();
    }

    /// <summary>
    /// The struck armor type comes from the armor object's name.
    /// </summary>
    protected RoundCalculator GetRoundCalculator(Armor armor, Weapon weapon)
    {
        BattleKnight attacker, defender;
        if (weapon.GetKnight() == this.leftKnight)
        {
            attacker = this.leftKnightModel;
            defender = this.rightKnightModel;
        }
        else
        {
            attacker = this.rightKnightModel;
            defender = this.leftKnightModel;
        }

        return new RoundCalculator(attacker, defender, Model.Armor.GetTypeByName(armor.name));
    }

    /// <summary>
    /// The budget is checked before the sound plays and before the model changes.
    /// </summary>
    private void UseAbility(BattleKnight knight, Abilities.Ability ability)
    {
        if (!TryUseAbility(knight))
        {
            return;
        }
		AudioSourceWithFilts.PlayClipAtPointWithFilts(useAbilityAudio, transform.position);

        knight.UseAbility(ability);
        UpdateEffectViews();
    }

    /// <summary>
    /// Post-decrement: with a budget of 3, calls one to three see 3, 2 and 1 and succeed. The
    /// fourth sees 0 and fails while the counter keeps falling. Any model other than the left one
    /// counts against the right budget.
    /// </summary>
    private bool TryUseAbility(BattleKnight knight)
    {
        if (knight == this.leftKnightModel)
        {
            return leftMaxAbilities-- > 0;
        }
        else
        {
            return rightMaxAbilities-- > 0;
        }
    }

    public bool CanUseAbility()
    {
        return !moveFinished || allowUseAbilityForTutorial;
    }

    /// <summary>
    /// Player abilities stop once the round has finished unless the tutorial flag is set. The
    /// opponent's path below has no such gate.
    /// </summary>
    public virtual bool OnUseAbilityByPlayer(Abilities.Ability ability)
    {
        if (!CanUseAbility())
        {
            return false;
        }

        UseAbility(this.leftKnightModel, ability);
        return true;
    }

    public virtual void OnUseAbilityByOpponent(Abilities.Ability ability)
    {
        UseAbility(this.rightKnightModel, ability);
    }

    /// <summary>
    /// Fires FinishRound once, when both strategies report their move finished.
    /// </summary>
    protected void KnightMovingFinished()
    {
        if (!moveFinished && leftKnight.strategy.IsMoveFinished() && rightKnight.strategy.IsMoveFinished())
        {
            moveFinished = true;
            FinishRound();
        }
    }

    protected virtual void FinishRound()
    {
        RaiseEvent();
    }

    public bool IsRoundFinished()
    {
        return moveFinished;
    }

    public Knight GetLeftKnight()
    {
        return leftKnight;
    }

    public Knight GetRightKnight()
    {
        return rightKnight;
    }
}
