/// <summary>
/// A server connection state that Enter hands the binary protocol to.
/// </summary>
public interface IServerConnectionState
{
	void Enter(IProtocolBinary protocol);
	void Update();
	void Exit();
}
