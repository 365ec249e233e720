// Framing: each chunk on the wire is a 4-byte big-endian length, then that many bytes.
using System;
using System.Buffers.Binary;
using System.Collections.Concurrent;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;

/// <summary>
/// TCP client that sends and receives whole chunks. A background thread connects and reads; the
/// connect, each chunk and the disconnect are delivered in Update, on the frame loop. A failed
/// connect is reported as the OnFailedToConnect message on this object.
/// </summary>
public class ChunkConnectorBinary : MonoBehaviour
{
	public event Action OnConnected = delegate { };
	public event Action OnDisconnected = delegate { };

	TcpClient client;
	ProtocolSsl protocol;
	bool connected;
	ConcurrentQueue<Action> received = new ConcurrentQueue<Action>();

	public void Connect(string host, int port)
	{
		protocol = GetComponent<ProtocolSsl>();
		client = new TcpClient();
		var thread = new Thread(() => Read(client, host, port));
		thread.IsBackground = true;
		thread.Start();
	}

	public void Disconnect()
	{
		// The reader thread sees the closed socket and posts the disconnect.
		client.Close();
	}

	public bool IsConnected()
	{
		return connected;
	}

	public void Send(byte[] packet)
	{
		if (!connected)
			return;

		var chunk = new byte[4 + packet.Length];
		BinaryPrimitives.WriteInt32BigEndian(chunk, packet.Length);
		packet.CopyTo(chunk, 4);
		try
		{
			client.GetStream().Write(chunk, 0, chunk.Length);
		}
		catch (Exception e)
		{
			Debug.LogError("[ChunkConnector] Send failed: " + e.Message);
			client.Close();
		}
	}

	protected virtual void OnChunk(byte[] chunk)
	{
		protocol.OnDataChunkRecieved(chunk);
	}

	void Read(TcpClient client, string host, int port)
	{
		try
		{
			client.Connect(host, port);
		}
		catch (Exception e)
		{
			received.Enqueue(() => {
				Debug.LogError("[ChunkConnector] Could not connect to " + host + ":" + port + ": " + e.Message);
				SendMessage("OnFailedToConnect", NetworkConnectionError.ConnectionFailed);
			});
			return;
		}
		received.Enqueue(() => { connected = true; OnConnected(); });

		try
		{
			var stream = client.GetStream();
			var header = new byte[4];
			while (true)
			{
				stream.ReadExactly(header);
				var chunk = new byte[BinaryPrimitives.ReadInt32BigEndian(header)];
				stream.ReadExactly(chunk);
				received.Enqueue(() => OnChunk(chunk));
			}
		}
		catch (Exception)
		{
			// The socket was closed by either side.
		}
		received.Enqueue(() => { connected = false; OnDisconnected(); });
	}

	// A binary connection belongs to the protocol that opened it: once a new connection has replaced (destroyed) that
	// protocol, it closes.
	void Update()
	{
		if ((object)protocol != null && protocol == null)
		{
			Destroy(this);
			return;
		}
		Action action;
		while (received.TryDequeue(out action))
		{
			action();
		}
	}

	void OnDestroy()
	{
		client.Close();
	}
}
