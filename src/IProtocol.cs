/// <summary>
/// Text protocol of a match: packets are strings, and MOVE goes unreliably.
/// </summary>
public interface IProtocol : IProtocolBase
{
	event ProtocolDelegates.ProcessMessageDelegate OnReceivedMessage;
	bool SendMessage(string packet, bool reliably);
}
