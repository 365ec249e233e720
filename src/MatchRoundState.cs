/*
 * Runs one round of play. The local lance and shield positions are collected in playerState, and
 * Update sends them as MOVE messages at most once every 10 ms. The peer's MOVE, ABILITY and HIT
 * messages are decoded and passed on as enemy events. Each side sends R_FINISH when its round
 * ends, and when both have, the match returns to the round-start state. Pause is tracked per side,
 * and OnUnpause only fires once neither side is paused.
 */
using System;
using UnityEngine;
using System.Collections;
using Model;

public class MatchRoundState : MatchStateBase 
{
    /// <summary>
    /// The interval is in seconds; 0.01 limits MOVE messages to roughly one per 10 ms.
    /// </summary>
    const float kPlayerSendInterval = 0.01f;

    public event Action<float> OnPlayerMovedLance = (a) => {};
    public event Action<float> OnPlayerMovedShield = (a) => {};
    public event Action<float> OnEnemyMovedLance = (a) => {};
    public event Action<float> OnEnemyMovedShield = (a) => {};

    public event OnUsedAbility OnPlayerUsedAbility = (a, b) => {};
    public event OnUsedAbility OnEnemyUsedAbility = (a, b) => {};

    public event OnHitDelegate OnHitReceived = (a, b, c, d, e) => {};
	
	public event Action OnRoundFinished = () => {};

    public event Action OnPause = () => { };
    public event Action OnUnpause = () => { };
    public event Action OnPauseStatusChanged = () => { };
	
	/// <summary>
	/// playerState holds the latest local positions and stays null until the first move, so nothing
	/// is sent before then.
	/// </summary>
	protected Hashtable playerState;
	protected Hashtable enemyState;

    float lastPlayerSendTime;

    protected bool meFinished;
    protected bool otherFinished;

    bool mePaused;
    bool enemyPaused;
	
	public MatchRoundState() 
	{
	}
	
	public override void Enter() {
		base.Enter();
		
		playerState = null;
		enemyState = null;

        meFinished = false;
        otherFinished = false;

        enemyPaused = false;
        mePaused = false;

        SetMessageHandler("MOVE", MoveReceived);
        SetMessageHandler("ABILITY", AbilityReceived);
        SetMessageHandler("HIT", HitReceived);
        SetMessageHandler("R_FINISH", RoundFinishedReceived);

        SetMessageHandler("PAUSE", PauseReceived);
        SetMessageHandler("UNPAUSE", UnpauseReceived);
    }

    /// <summary>
    /// The pause flags are cleared on exit so that a pause does not carry over into the next state.
    /// </summary>
    public override void Exit() {
        base.Exit();
        mePaused = false;
        enemyPaused = false;
    }

    public override void Update() {
        MoveUpdate();
    }

    /// <summary>
    /// Once the local side has sent R_FINISH, moves, abilities and hits are no longer sent.
    /// </summary>
    protected bool DontSendPlayerMessages()
    {
        return meFinished;
    }
	
	public virtual void MoveLanceTo(float val) {
		CheckCurrentState();
		
		if (playerState == null) {
			playerState = new Hashtable();
		}
		// The value is stored as a double because decoded numbers come back as double, and
		// MovePlayerKnight unboxes through double.
		playerState["lance"] = (double)val;
	}
	
	public virtual void MoveShieldTo(float val) {
		CheckCurrentState();
		
		if (playerState == null) {
			playerState = new Hashtable();
		}
		playerState["shield"] = (double)val;
	}
	
	protected virtual void MoveUpdate() {
		if (playerState == null || DontSendPlayerMessages()) {
			return;
		}
		
		// Positions are sent unreliably, but the local knight is still moved on every Update from
		// the latest values.
		if (Time.realtimeSinceStartup - lastPlayerSendTime > kPlayerSendInterval) {
			match.protocol.SendMessage("MOVE", playerState, false);
			lastPlayerSendTime = Time.realtimeSinceStartup;
		}
		
		MovePlayerKnight(playerState); 
	}
	
	void MoveReceived(string data) {
		CheckCurrentState();
		
		// Each MOVE replaces enemyState entirely, so a message with only one key moves only that
		// part of the knight.
		enemyState = ProtocolUtils.StringToHash(data);
		MoveEnemyKnight(enemyState);
	}
	
	protected void MovePlayerKnight(Hashtable data) {
		if (data.ContainsKey("lance")) {
			OnPlayerMovedLance((float)(double)data["lance"]);
		}
		if (data.ContainsKey("shield")) {
			OnPlayerMovedShield((float)(double)data["shield"]);
		}
	}

    void MoveEnemyKnight(Hashtable data) {
		if (data.ContainsKey("lance")) {
			OnEnemyMovedLance((float)(double)data["lance"]);
		}
        if (data.ContainsKey("shield")) {
			OnEnemyMovedShield((float)(double)data["shield"]);
		}
	}


    public delegate void OnHitDelegate(string armor, bool left, Hashtable calcData, ArrayList attackerEffectsData, Hashtable defenderData);

    public delegate void OnUsedAbility(string ability, int index);

    public void PlayerUseAbility(string ability, int index)
    {
        CheckCurrentState();
        if (DontSendPlayerMessages())
        {
            return;
        }

        Hashtable data = new Hashtable();
        data["ability"] = ability;
        data["index"] = index;

        match.protocol.SendMessage("ABILITY", data, true);

        OnPlayerUsedAbility(ability, index);
    }

    private void AbilityReceived(string json)
    {
        CheckCurrentState();

        Hashtable data = ProtocolUtils.StringToHash(json);

        // The index arrives as a double, so it is unboxed as a double and then cast to int.
        OnEnemyUsedAbility((string)data["ability"], (int)(double)data["index"]);
    }

    public void Hit(string armor, bool left, Hashtable roundCalc, ArrayList attackerEffects, Hashtable defender)
    {
        CheckCurrentState();
        if (DontSendPlayerMessages())
        {
            return;
        }

        Hashtable data = new Hashtable();
        data["armor"] = armor;
        data["left"] = left;
        data["calc"] = roundCalc;
        data["attackerEffects"] = attackerEffects;
        data["defender"] = defender;

        match.protocol.SendMessage("HIT", data, true);
    }

    void HitReceived(string json)
    {
        Hashtable data = ProtocolUtils.StringToHash(json);

        CheckCurrentState();

        string armor = (string)data["armor"];
        bool left = (bool)data["left"];
        Hashtable roundCalc = (Hashtable)data["calc"];
        ArrayList attackerEffects = (ArrayList)data["attackerEffects"];
        Hashtable defender = (Hashtable)data["defender"];

        OnHitReceived(armor, left, roundCalc, attackerEffects, defender);
    }
	
	public void RoundFinished(RoundLog log) {
		CheckCurrentState();
		
		meFinished = true;
        Hashtable data = new Hashtable();
        // The round log is JSON-encoded into a string, so it travels as a string value inside the
        // message data.
        data["roundLog"] = MiniJSON.JsonEncode(log);
        match.protocol.SendMessage("R_FINISH", data, true);
		TryFinish();
	}
	
	protected virtual void RoundFinishedReceived(string data) {
		CheckCurrentState();
		
		otherFinished = true;
		
		TryFinish();
	}
	
	protected virtual void TryFinish() {
		if (meFinished && otherFinished) {
			match.SwitchToState(this, match.RoundStartState);
			RaiseOnRoundFinished();
		}
	}
	
	protected void RaiseOnRoundFinished() {
		OnRoundFinished();
	}
	
    public bool EnemyPaused { get { return enemyPaused; } }

    public void Pause() {
		// A local pause is refused while the peer is paused.
		if (enemyPaused) {
			return;
		}
		
		match.protocol.SendMessage("PAUSE", null, true);
		mePaused = true;
		OnPause();
	} 
	
	public void Unpause() {
		match.protocol.SendMessage("UNPAUSE", null, true);
        mePaused = false;
        TryUnpause();
	}
	
	public void PauseReceived(string data) {
        Debug.Log("PauseReceived");
        enemyPaused = true;
        OnPauseStatusChanged();
        // OnPause is raised only if this side has not already paused, so it fires once even when
        // both sides pause.
        if (!mePaused) {
			OnPause();
		}
	}
	
	public void UnpauseReceived(string data) {
        Debug.Log("UnpauseReceived");
        enemyPaused = false;
        // Unpausing only completes once both sides have unpaused. For example, if both paused, the
        // peer's UNPAUSE alone leaves mePaused set and OnUnpause is not raised.
        TryUnpause();
        OnPauseStatusChanged();
    }

    public void TryUnpause()  {
        if(mePaused || enemyPaused)  {
            return;
        }

        OnUnpause();

    }
}
