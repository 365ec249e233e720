/// <summary>
/// Connection part that every protocol shares, text or binary.
/// </summary>
public interface IProtocolBase
{
	bool IsConnected { get; }
	void Connect(string displayName);
	void Disconnect();

	event ProtocolDelegates.ConnectDelegate OnConnect;
	event ProtocolDelegates.ConnectFailed OnConnectFailed;
	event ProtocolDelegates.DisconnectDelegate OnDisconnect;
}
