// Stands in for what the game's lobby and match servers share: a localhost listener, a thread for each connection, chunks of a 4-byte big-endian length then UTF-8 text, and a PING every 20 seconds.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace GameServer
{
	public abstract class ChunkServer
	{
		TcpListener listener;
		List<TcpClient> clients = new List<TcpClient>();

		protected ChunkServer(int port)
		{
			listener = new TcpListener(IPAddress.Loopback, port);
		}

		public int Port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }

		public void Start()
		{
			listener.Start();
			new Thread(Accept) { IsBackground = true }.Start();
		}

		public void Stop()
		{
			listener.Stop();
			Disconnect();
		}

		/// <summary>
		/// Drops every connection, as a lost network would; the server keeps listening.
		/// </summary>
		public void Disconnect()
		{
			lock (clients)
				clients.ForEach(c => c.Close());
		}

		void Accept()
		{
			try
			{
				while (true)
				{
					TcpClient client = listener.AcceptTcpClient();
					Stream stream = client.GetStream();
					lock (clients)
						clients.Add(client);
					new Thread(() => Connect(client, stream)) { IsBackground = true }.Start();
				}
			}
			catch (SocketException)
			{
			}
		}

		void Connect(TcpClient client, Stream stream)
		{
			Timer ping = new Timer(_ => Send(stream, "PING"), null, 20000, 20000);
			Serve(stream);
			ping.Dispose();
			client.Close();
		}

		/// <summary>
		/// Answers the connection's chunks until it closes.
		/// </summary>
		protected abstract void Serve(Stream stream);

		protected static string Receive(Stream stream)
		{
			byte[] header = new byte[4];
			stream.ReadExactly(header);
			byte[] chunk = new byte[BinaryPrimitives.ReadInt32BigEndian(header)];
			stream.ReadExactly(chunk);
			return Encoding.UTF8.GetString(chunk);
		}

		protected static void Send(Stream stream, string text)
		{
			byte[] packet = Encoding.UTF8.GetBytes(text);
			byte[] chunk = new byte[4 + packet.Length];
			BinaryPrimitives.WriteInt32BigEndian(chunk, packet.Length);
			packet.CopyTo(chunk, 4);
			lock (stream)
			{
				try
				{
					stream.Write(chunk, 0, chunk.Length);
				}
				catch (Exception e) when (e is IOException || e is ObjectDisposedException)
				{
				}
			}
		}
	}
}
