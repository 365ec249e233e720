/*
 * Round dialog for PvP that routes local pause, resume and round start through the shared Match
 * state. InitPVP hooks both strategies' run signals and the match's round-start, pause, unpause,
 * pause-status and disconnect events. The countdown starts only when the match reports the round
 * start completed or the connection is lost. The pause and resume overrides only ask the match,
 * and the dialog acts when the match raises OnPause or OnUnpause. After the fight has begun,
 * resuming first plays a horns animation and unpauses when it ends.
 */
using System;
using Model;
using UnityEngine;

public class ControlDialogRoundPVP : ControlDialogRound
{
    public SpriteLabel paused;
    public Sprite pausedBg;

    private AnimatedTexture hornsAnimation;
    /// <summary>
    /// Counts run signals from the two strategies; the round start is sent when it reaches 2.
    /// </summary>
    private int runningKnightCount;

    public ControlDialogRoundPVP() : base()
    {
    }
    public virtual void InitPVP(Model.BattleKnight player, Model.BattleKnight rival, StrategyKnight leftStrategy, StrategyKnight rightStrategy, int leftScores, int rightScores, string career, bool salut, bool logBattle)
    {
        this.runningKnightCount = 0;
        // On a salute round, both sides start in the idle-before-salute state.
        if (salut) {
            leftStrategy.initialState = new Knight.States(leftStrategy.StateIdleBeforeSalut);
            rightStrategy.initialState = new Knight.States(rightStrategy.StateIdleBeforeSalut);
        }
        leftStrategy.OnRunKnight += new System.Action(this.RunKnight);
        rightStrategy.OnRunKnight += new System.Action(this.RunKnight);
        this.Init(player, rival, career, salut, leftStrategy, rightStrategy, logBattle);
        Match.Instance.RoundStartState.OnCompleted += new System.Action(this.OnRoundStarted);
        Match.Instance.RoundState.OnPause += new System.Action(this.OnPausePVP);
        Match.Instance.RoundState.OnUnpause += new System.Action(this.OnResumePVP);
        Match.Instance.RoundState.OnPauseStatusChanged += new System.Action(this.OnPauseStatusPVP);
        Match.Instance.DisconnectedState.OnDisconnect += new System.Action(OnDisconnect);
        this.paused.Text = Locale.T("pvp_pause", new object[]
		{
			Match.Instance.enemyKnight.displayName
		});
        // Sets the enemy-paused banner now; RoundStartRoutine checks it again after 0.1 seconds.
        this.OnPauseStatusPVP();
        this.InitAmulets();
        base.StartCoroutine(this.RoundStartRoutine());
        // When already disconnected, RunKnight will never send RoundStart, so the countdown is
        // started directly.
        if (Match.Instance.IsDisconected) {
            Debug.LogError("Match.Instance.IsDisconected");
            OnRoundStarted();
        }
    }

    private void OnDisconnect()
    {
        // Does nothing once battleFinished is set, so a late disconnect cannot start another
        // countdown.
        if (!battleFinished)
        {
            Debug.LogError("OnDisconnect force start battle");
            OnRoundStarted();
        }
    }

    private void RunKnight()
    {
        this.runningKnightCount++;
        // The == check sends the start once, on the second run signal; any further signal does not
        // resend it.
        if (this.runningKnightCount == 2 && !Match.Instance.IsDisconected) {
            Match.Instance.RoundStartState.RoundStart();
        }
    }
    private System.Collections.IEnumerator RoundStartRoutine()
    {
        yield return new UnityEngine.WaitForSeconds(0.1f);
        this.OnPauseStatusPVP();
        yield break;
    }
    protected override void OnDialogClose()
    {
        base.OnDialogClose();
        this.UnconnectFromMatch();
    }
    /// <summary>
    /// Also unhooked on destroy; removing a handler that is no longer subscribed does nothing, so
    /// the second call after OnDialogClose is harmless.
    /// </summary>
    private void OnDestroy()
    {
        this.UnconnectFromMatch();
    }
    private void UnconnectFromMatch()
    {
        Match.Instance.RoundState.OnPause -= new System.Action(this.OnPausePVP);
        Match.Instance.RoundState.OnUnpause -= new System.Action(this.OnResumePVP);
        Match.Instance.RoundState.OnPauseStatusChanged -= new System.Action(this.OnPauseStatusPVP);
        Match.Instance.RoundStartState.OnCompleted -= new System.Action(this.OnRoundStarted);
        Match.Instance.DisconnectedState.OnDisconnect -= new System.Action(OnDisconnect);
    }
    private void OnRoundStarted()
    {
        this.ShowCountDown();
    }
    /// <summary>
    /// A local pause only asks the match; the dialog itself pauses in OnPausePVP when the match
    /// raises OnPause.
    /// </summary>
    public override void OnPause()
    {
        Match.Instance.RoundState.Pause();
    }
    private void OnPausePVP()
    {
        base.OnPause();
        this.StopHornsAnimation();
    }
    private void StopHornsAnimation()
    {
        base.StopCoroutine("OnResumePVPRoutine");
        if (this.hornsAnimation != null) {
            UnityEngine.Object.Destroy(this.hornsAnimation.gameObject);
        }
        this.hornsAnimation = null;
    }
    public override void OnResume()
    {
        Match.Instance.RoundState.Unpause();
    }
    private void OnResumePVP()
    {
        // Before the fight starts, resume is immediate; after it, the horns play first and
        // OnResumePVPRoutine resumes when they finish.
        if (!this.fightStarted) {
            base.OnResume();
        } else {
            this.HidePauseDialog();
            GameObject hornsObject = (GameObject)UnityEngine.Object.Instantiate(this.countdown);
            Utils.SetParent(hornsObject.transform, base.transform);
            // Any earlier horns object is destroyed before the new one is stored, so only one
            // remains referenced.
            this.StopHornsAnimation();
            this.hornsAnimation = hornsObject.GetComponent <AnimatedTexture>();
            // The animation ignores time scale, so it runs while the game is paused.
            this.hornsAnimation.ignoreTimeScale = true;
            if (this.hornsAnimation) {
                this.hornsAnimation.Play();
                base.StartCoroutine(this.OnResumePVPRoutine(this.hornsAnimation));
            }
        }
        this.OnPauseStatusPVP();
    }
    private System.Collections.IEnumerator OnResumePVPRoutine(AnimatedTexture horns)
    {
        // Polls once per frame until the animation stops playing.
        while (horns.Playing) {
            yield return 0;
        }
        UnityEngine.Object.Destroy(horns.gameObject);
        base.OnResume();
        yield break;
    }
    private void OnPauseStatusPVP()
    {
        Color color = this.pausedBg.material.color;
        // The background keeps the material's color but with a fixed 0.25 alpha.
        color.a = 0.25f;
        this.pausedBg.color = color;
        if (Match.Instance.RoundState.EnemyPaused) {
            this.paused.gameObject.SetActiveRecursively(true);
            this.pausedBg.gameObject.SetActiveRecursively(true);
        } else {
            this.paused.gameObject.SetActiveRecursively(false);
            this.pausedBg.gameObject.SetActiveRecursively(false);
        }
    }
}
