/*
 * Synchronises the start of each round. RoundStart sends R_START, then waits for the peer's
 * R_START; once both sides have sent it, the match enters the round state and OnCompleted is
 * raised. BattleFinished instead returns to the ready state, after promoting the next career
 * background to the current one.
 */
using System;
using UnityEngine;

public class MatchRoundStartState : MatchStateBase 
{
    public event System.Action OnCompleted = () => { };

    bool meFinished;
	bool otherFinished;
	
	public MatchRoundStartState() 
	{
	}
	
	public override void Enter() {
		base.Enter();
		
		meFinished = false;
		otherFinished = false;
		
		SetMessageHandler("R_START", RoundStartReceived);
	}
	
	public void RoundStart() {
		CheckCurrentState();
		
		meFinished = true;
		match.protocol.SendMessage("R_START", null, true);
		
		TryFinish();
	}
	
	void RoundStartReceived(string data) {
		CheckCurrentState();
		
		otherFinished = true;
		TryFinish();
	}
	
	void TryFinish() {
		if (meFinished && otherFinished) {
			match.SwitchToState(this, match.RoundState);
			OnCompleted();
		}
	}


    public void BattleFinished()
    {
        CheckCurrentState();

        match.careerBackground = match.nextCareerBackground; 

        match.SwitchToState(this, match.ReadyState);
    }
}
