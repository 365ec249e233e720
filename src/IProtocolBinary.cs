/// <summary>
/// Binary protocol of the lobby server connection.
/// </summary>
public interface IProtocolBinary : IProtocolBase
{
	event ProtocolDelegates.ProcessDataDelegate OnReceivedData;
	bool SendMessage(byte[] packet);
}
