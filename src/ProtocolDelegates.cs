/// <summary>
/// Event types of the protocols: a received text or binary packet, a connect with the peer's id,
/// a failed connect and a disconnect.
/// </summary>
public static class ProtocolDelegates
{
	public delegate void ProcessMessageDelegate(string packet);
	public delegate void ProcessDataDelegate(byte[] packet);
	public delegate void ConnectDelegate(string peerId);
	public delegate void ConnectFailed();
	public delegate void DisconnectDelegate();
}
