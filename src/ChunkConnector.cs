// Framing: each chunk on the wire is a 4-byte big-endian length, then the string in UTF-8.
using System;
using System.Text;

/// <summary>
/// The chunk connector for text: each chunk is one UTF-8 string, raised through OnMessage.
/// </summary>
public class ChunkConnector : ChunkConnectorBinary
{
	public event Action<string> OnMessage = delegate { };

	public void Send(string packet)
	{
		Send(Encoding.UTF8.GetBytes(packet));
	}

	protected override void OnChunk(byte[] chunk)
	{
		OnMessage(Encoding.UTF8.GetString(chunk));
	}
}
