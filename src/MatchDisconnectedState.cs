/*
 * The idle state between matches. Entering it unhooks the disconnect and message listeners and
 * drops the connection, and leaving it hooks them back so the next connection delivers messages to
 * the match. Connect hands the display name to the connecting state and switches there.
 * ForceDisconnect raises OnDisconnect directly and unhooks the listeners.
 */
using UnityEngine;

public class MatchDisconnectedState : MatchStateBase 
{
    public event System.Action OnDisconnect = () => { };
	
	public MatchDisconnectedState() 
	{
	}

    public override void Enter()
    {
        if (match.protocol != null)
        {
            match.protocol.OnDisconnect -= Disconnected;
            match.protocol.OnReceivedMessage -= match.OnReceivedMessage;
            match.protocol.Disconnect();
        }
    }

    public override void Exit()
    {
        if (match.protocol != null)
        {
            match.protocol.OnDisconnect += Disconnected;
            match.protocol.OnReceivedMessage += match.OnReceivedMessage;
        }
    }

    public void Connect(string displayName)
    {
        // Calls made while another state is current are logged and ignored, so the connecting
        // state is only entered from here.
        if (!IsCurrentState())
        {
            Debug.LogError("[MatchDisconnectedState] Warning! ShowPeerPicker: state is not disconnected");
            return;
        }

        CheckCurrentState();
		
		match.ConnectingState.displayName = displayName;
		match.SwitchToState(this, match.ConnectingState);
    }
	
	public void ForceDisconnect() {
		Debug.Log("[MatchDisconnectedState] Force disconnect with notification");
		Disconnected();
        match.protocol.OnDisconnect -= Disconnected;
        match.protocol.OnReceivedMessage -= match.OnReceivedMessage;
	}
	
	void Disconnected() {
		Debug.Log("[MatchDisconnectedState] Disconnected");
		OnDisconnect();
	}
}
