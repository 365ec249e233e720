/// <summary>
/// Disconnected state. On Enter it stops forwarding the protocol's disconnect and data events to
/// ServerSocketConnector and disconnects the protocol. On Exit it subscribes both again, so those
/// events reach the server while another state is active.
/// </summary>
public class ServerDisconectState : ServerConnectionState {
    public override void Enter(IProtocolBinary p)
    {
        base.Enter(p);
        if (protocol != null)
        {
            protocol.OnDisconnect -= server.OnDisconnected;
            protocol.OnReceivedData -= server.OnReceivedMessage;
            protocol.Disconnect();
        }
    }

    public override void Exit() {
        if (protocol != null)
        {
            protocol.OnDisconnect += server.OnDisconnected;
            protocol.OnReceivedData += server.OnReceivedMessage;
        }
    }
}
