/*
 * Base state machine for a jousting knight. Each state method acts on the Knight set by
 * InitStrategy, so that call must come first. A state moves the machine on by assigning a new
 * Knight.States delegate to knight.stateUpdate, switching animation and sound clips as it goes.
 * The usual path is waiting, run, stop, stopped, with side paths for the salute, a dismounted
 * ride, a fatality and a flash bomb. Fight releases the waiting state, and SetMoveFinished marks
 * the end of a move for IsMoveFinished. Subclasses override the virtual states and queries.
 */
using System;
using Model;
using UnityEngine;

public abstract class StrategyKnight
{
    public Knight.States initialState;
    protected Knight knight;
    protected BattleKnight model;
    protected ControlDialogFighters round;
    protected float idleTime;
    protected bool fightStarted;
    protected float knightLevel;

    private bool moveFinished;
    private bool runKnight;
   
    /// <summary>
    /// Starts with an empty handler so it can be raised without a null check.
    /// </summary>
    public event Action OnRunKnight = () => { };

    
    public StrategyKnight()
    {
        // Bound to this instance's waiting state; it reads knight and view, so it can run only
        // after InitStrategy.
        initialState = new Knight.States(this.StateWaitingForStart);
    }

    public virtual void InitStrategy(Knight knight)
    {
        this.knight = knight;
        model = knight.knight;
        round = knight.round;
        // A random wait between 0.5 and 0.7 seconds, used up by StateIdleBeforeSalut.
        idleTime = 0.5f + UnityEngine.Random.value * 0.2f;
        knightLevel = knight.knight.knight.knightLevel;
    }

    public virtual void OnDestroy() { }

    public virtual void OnResetLancePosition() { }

    public Knight GetKnight() { return knight; }

    protected void SetMoveFinished()
    {
        moveFinished = true;
    }

    public bool IsMoveFinished()
    {
        return moveFinished;
    }

    public virtual bool isUsedFatality() { return false; }

    public virtual float GetActionsSpeed()
    {
        // Falls as level rises: level 1 gives 0.4 and level 3 gives 0.2, while a level of 0 gives
        // positive infinity.
        return 0.1f + 0.3f / knightLevel;
    }

    public virtual bool CanUseAbilities()
    {
        return false;
    }

    public virtual bool PlayWeaponAnimations()
    {
        // Delegates compare equal when they share target and method, so this is true only while
        // this instance's StateRun is the current state.
        return knight.stateUpdate == new Knight.States(this.StateRun);
    }

    /// <summary>
    /// knight.gameTime is counted down by frame time times horse speed; 2 at speed 1.5 runs out
    /// after about 1.33 s. Below zero the knight switches to the stop clip and state; until then it
    /// moves forward at 1.
    /// </summary>
    public virtual void StateRun()
    {
        OnStartRound();

        knight.gameTime -= Time.deltaTime * model.GetHorseSpeed();
        if (knight.gameTime < 0)
        {
            knight.stateUpdate = new Knight.States(this.StateStop);
            knight.view.animation.CrossFade(KnightViewClip.stop.ToString());
            knight.sound.animation[SoundViewClip.horseStopAudio.ToString()].wrapMode = WrapMode.Loop;
            knight.sound.animation.CrossFade(SoundViewClip.horseStopAudio.ToString());

            knight.EffectDust();
        }
        else
        {
            knight.Move(1.0f);
        }
    }

    public virtual void StateFlashBomb()
    {
        OnStartRound();

        // Reads the salut clip without starting it. If that clip is not playing, AnimationEnding
        // reports it as ended at once.
        AnimationState state = view.animation[KnightViewClip.salut.ToString()];
        if (AnimationEnding(state))
        {
            knight.stateUpdate = new Knight.States(this.StateFlashBombStop);
            SetMoveFinished();
            view.animation.CrossFade(KnightViewClip.idle.ToString());
        }
    }

    public virtual void StateDismounted()
    {
        knight.gameTime -= Time.deltaTime * model.GetHorseSpeed();
        if (knight.gameTime < 0)
        {
            knight.stateUpdate = new Knight.States(this.StateDismountedStop);
            view.animation.CrossFade(KnightViewClip.dismount_stop.ToString());
            knight.sound.animation[SoundViewClip.horseStopAudio.ToString()].wrapMode = WrapMode.Loop;
            knight.sound.animation.CrossFade(SoundViewClip.horseStopAudio.ToString());

            knight.EffectDust();
        }
        else
        {
            knight.Move(1.0f);
        }
    }

    /// <summary>
    /// Uses the same countdown and the same dismounted stop as StateDismounted.
    /// </summary>
    public virtual void StateFatalityVictim()
    {
        knight.gameTime -= Time.deltaTime * model.GetHorseSpeed();
        if (knight.gameTime < 0)
        {
            knight.stateUpdate = new Knight.States(this.StateDismountedStop);
            view.animation.CrossFade(KnightViewClip.dismount_stop.ToString());
            knight.sound.animation[SoundViewClip.horseStopAudio.ToString()].wrapMode = WrapMode.Loop;
            knight.sound.animation.CrossFade(SoundViewClip.horseStopAudio.ToString());

            knight.EffectDust();
        }
        else
        {
            knight.Move(1.0f);
        }
    }

    /// <summary>
    /// While counting down, the knight moves at -0.2 instead of 1. When time runs out it salutes
    /// and StateFatalityFinished takes over.
    /// </summary>
    public virtual void StateFatality()
    {
        knight.gameTime -= Time.deltaTime * model.GetHorseSpeed();
        if (knight.gameTime < 0)
        {
            knight.stateUpdate = new Knight.States(this.StateFatalityFinished);
            knight.view.animation.CrossFade(KnightViewClip.salut.ToString());
            knight.sound.animation[SoundViewClip.horseStopAudio.ToString()].wrapMode = WrapMode.Loop;
            knight.sound.animation.CrossFade(SoundViewClip.horseStopAudio.ToString());

            knight.EffectDust();
        }
        else
        {
            knight.Move(-0.2f);
        }
    }

    public virtual void StateFatalityFinished()
    {
        AnimationState state = view.animation[KnightViewClip.salut.ToString()];
        // Waits until the salute is within 0.5 s of its end, moving at -1 meanwhile, then calls
        // FinishHim and stops.
        if (AnimationEnding(state, 0.5f))
        {
            SetMoveFinished();
            knight.FinishHim();
            knight.stateUpdate = new Knight.States(this.StateStopped);
        }
        else
        {
            knight.Move(-1.0f);
        }
    }

    /// <summary>
    /// When idleTime runs out, Enhance is called as the salute starts.
    /// </summary>
    public void StateIdleBeforeSalut()
    {
        idleTime -= Time.deltaTime;
        if (idleTime < 0)
        {
            knight.Enhance();

            knight.stateUpdate = new Knight.States(this.StateSalut);
            view.animation.CrossFade(KnightViewClip.salut.ToString());
            knight.sound.animation[SoundViewClip.knightSaluteAudio.ToString()].wrapMode = WrapMode.Default;
            knight.sound.animation.CrossFade(SoundViewClip.knightSaluteAudio.ToString());
        }
    }

    /// <summary>
    /// runKnight makes OnRunKnight fire at most once per instance, on the first call from the
    /// waiting, running or flash bomb state.
    /// </summary>
    private void OnStartRound()
    {
        if (!runKnight)
        {
            OnRunKnight();
            runKnight = true;
        }

    }

    public virtual void StateWaitingForStart()
    {
        OnStartRound();

        // fightStarted is set by Fight; until then this state only keeps waiting.
        if (fightStarted)
        {
            knight.stateUpdate = new Knight.States(this.StateRun);
            view.animation.CrossFade(KnightViewClip.run.ToString());
            knight.sound.animation[SoundViewClip.horseRunAudio.ToString()].wrapMode = WrapMode.Loop;
            knight.sound.animation.CrossFade(SoundViewClip.horseRunAudio.ToString());

            knight.EffectDust();
        }
    }

    public virtual void Fight()
    {
        fightStarted = true;
    }

    public virtual void StateSalut()
    {
        AnimationState state = view.animation[KnightViewClip.salut.ToString()];
        if (AnimationEnding(state))
        {
            view.animation.CrossFade(KnightViewClip.idle.ToString());
            // The idle sound starts with Play rather than a cross-fade, and its wrap mode is left
            // unchanged.
            knight.sound.animation.Play(SoundViewClip.horseIdleAudio.ToString());
            knight.stateUpdate = new Knight.States(this.StateWaitingForStart);
        }
    }

    private void StateDismountedStop()
    {
        AnimationState state = view.animation[KnightViewClip.dismount_stop.ToString()];
        if (AnimationEnding(state))
        {
            SetMoveFinished();
            view.animation.CrossFade(KnightViewClip.dismount_idle.ToString());
            knight.sound.animation[SoundViewClip.horseIdleAudio.ToString()].wrapMode = WrapMode.Loop;
            knight.sound.animation.CrossFade(SoundViewClip.horseIdleAudio.ToString());
            knight.stateUpdate = new Knight.States(this.StateStopped);
        }
        else
        {
            knight.Move(-1.0f);
        }
    }

    protected virtual void StateFlashBombStop()
    { }

    /// <summary>
    /// The knight keeps moving at -1 while the stop clip plays, and the move counts as finished
    /// once the clip is within 0.3 s of its end.
    /// </summary>
    internal virtual void StateStop()
    {
        AnimationState state = view.animation[KnightViewClip.stop.ToString()];
        if (AnimationEnding(state))
        {
            SetMoveFinished();
            view.animation.CrossFade(KnightViewClip.idle.ToString());
            knight.sound.animation[SoundViewClip.horseIdleAudio.ToString()].wrapMode = WrapMode.Loop;
            knight.sound.animation.CrossFade(SoundViewClip.horseIdleAudio.ToString());
            knight.stateUpdate = new Knight.States(this.StateStopped);
        }
        else
        {
            knight.Move(-1.0f);
        }
    }

    public virtual void StateStopped()
    { }

    /// <summary>
    /// True when the clip is no longer enabled or less than duration seconds remain; length 2.0,
    /// time 1.8 and duration 0.3 give true.
    /// </summary>
    protected bool AnimationEnding(AnimationState anim, float duration)
    {
        if (!anim.enabled)
        {
            Debug.LogWarning("[StrategyKnight]:Animation already ended. HACK to fix knights freezing.");
        }
        return !anim.enabled || anim.length - anim.time < duration; ;
    }

    protected bool AnimationEnding(AnimationState animation)
    {
        return AnimationEnding(animation, 0.3f);
    }

    /// <summary>
    /// Virtual hooks that let a subclass change how the lance and shield are moved; the base
    /// version forwards to the knight.
    /// </summary>
    protected virtual void MoveLanceTo(float val)
    {
        knight.MoveLance(val);
    }

    protected virtual void MoveShieldTo(float val)
    {
        knight.MoveShield(val);
    }

    /// <summary>
    /// Shorthand for the knight's view object, whose animation most states drive.
    /// </summary>
    protected GameObject view
    {
        get
        {
            return knight.view;
        }
    }
}
