/*
 * Connects the protocol under the given display name. Enter subscribes to the connect outcome and
 * starts the connection, and Exit unsubscribes. On success the match moves to the configure state,
 * and on failure to the disconnected state; each switch is followed by its event.
 */
using UnityEngine;

public class MatchConnectingState : MatchStateBase 
{
    public event System.Action OnConnectFailed = () => { };
    public event System.Action OnConnected = () => { };
	
	/// <summary>
	/// The disconnected state's Connect sets this before switching here, and Enter passes it to the
	/// protocol.
	/// </summary>
	public string displayName;
	
	public MatchConnectingState() 
	{
	}
	
	public override void Enter() {
		if (match.protocol.IsConnected) {
			Debug.LogError("[MatchConnectingState] ERROR! Already connected!]");
			return;
		}
		
		match.protocol.OnConnectFailed += ConnectFailed;
		match.protocol.OnConnect += OnConnect;
		match.protocol.Connect(displayName);
	}
	
	public override void Exit() {
		match.protocol.OnConnectFailed -= ConnectFailed;
		match.protocol.OnConnect -= OnConnect;
	}
	
	void ConnectFailed() {
		CheckCurrentState();
        Debug.LogError("[MatchConnectingState] Failed to connect.");
		
		match.SwitchToState(this, match.DisconnectedState);
        OnConnectFailed();
	}
	
	void OnConnect(string peerId) {
		CheckCurrentState();
		
		match.SwitchToState(this, match.ConfigureState);
        OnConnected();
	}
}
