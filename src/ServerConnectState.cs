/// <summary>
/// Connecting step of the server state machine. On Enter it subscribes to the protocol's connect
/// and connect-failed events and calls Connect, then reports the outcome to ServerSocketConnector,
/// which switches to the transfer or the disconnected state. Exit removes both subscriptions.
/// </summary>
public class ServerConnectState : ServerConnectionState {
    public override void Enter(IProtocolBinary p) {
        base.Enter(p);

        if (protocol == null) { UnityEngine.Debug.LogError("[ServerConnectState] protocol null"); return; }
        // When the protocol is already connected, the attempt is skipped and success is reported
        // at once through OnConnect.
        if (protocol.IsConnected) { UnityEngine.Debug.LogError("[ServerConnectState] ERROR! Already connected!]"); OnConnect(string.Empty); return; }

        protocol.OnConnectFailed += ConnectFailed;
        protocol.OnConnect += OnConnect;

        protocol.Connect("ServerConnectState");
    }

    public override void Exit() {
        if (protocol != null) {
            protocol.OnConnectFailed -= ConnectFailed;
            protocol.OnConnect -= OnConnect;
        }
    }

    private void ConnectFailed(){
        CheckCurrentState();
        server.OnConnectFailed();
    }

    private void OnConnect(string peerId)
    {
        CheckCurrentState();
        server.OnConnected();
    }


}
