/*
 * Holds the handshake logic shared by the configure states. Enter clears both sent flags and the
 * win counts, Configure marks the local side as sent, and the subclasses set otherSent when the
 * peer answers. TryFinish moves to the ready state and raises OnCompleted only once both flags are
 * set.
 */
using UnityEngine;

public class MatchConfigureStateBase : MatchStateBase 
{
    public event System.Action OnCompleted = () => { };
    public event System.Action OnIncompatibleVersion = () => { };

    protected bool sentLastGame;
    protected bool receivedLastGame;
	
	protected bool meSent;
	protected bool otherSent;
	
    public MatchConfigureStateBase() 
	{
	}

    public override void Enter()
    {
        base.Enter();

        meSent = false;
		otherSent = false;
        sentLastGame = false;
        receivedLastGame = false;

        match.playerWinCount = 0;
        match.enemyWinCount = 0;
    }
	
	public virtual void Configure() {
		CheckCurrentState();
		
		meSent = true;
		TryFinish();
	}
	
	protected void TryFinish() {
		if (meSent && otherSent) {
            // The last-game flags are only reset in Enter here, so the win counts are cleared
            // again unless a subclass sets both flags.
            if (!sentLastGame || !receivedLastGame)
            {
                match.playerWinCount = 0;
                match.enemyWinCount = 0;
            }

			match.SwitchToState(this, match.ReadyState);
			OnCompleted();
		}
	}

    protected void IncompatibleVersion() 
    {
        OnIncompatibleVersion();
    }
}
