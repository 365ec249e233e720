/// <summary>
/// Base for the connector's states: Enter stores the protocol for subclasses, and the other hooks
/// default to doing nothing, with ReceivedMessage returning false.
/// </summary>
public abstract class ServerConnectionState : IServerConnectionState {
    protected IProtocolBinary protocol;
    protected ServerSocketConnector server { get { return ServerSocketConnector.Get; } }

    public virtual void Enter(IProtocolBinary protocol) {
        this.protocol = protocol;
    }
    public virtual void Update() {

    }
    public virtual void Exit() {

    }
    public virtual bool ReceivedMessage(byte[] packet) {
        return false;
    }

    protected void CheckCurrentState() {
       
    }
}
