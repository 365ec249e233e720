// Stand-in for the Unity engine's legacy networking: nothing connects and no peer ever joins.
using System;

namespace UnityEngine
{
	public sealed class Network
	{
		public static bool isServer { get; private set; }

		public static NetworkConnectionError Connect(string IP, int remotePort)
		{
			return NetworkConnectionError.NoError;
		}

		/// <summary>
		/// Only isServer changes and nothing listens on listenPort, while Unity's call opens a
		/// server.
		/// </summary>
		public static NetworkConnectionError InitializeServer(int connections, int listenPort, bool useNat)
		{
			isServer = true;
			return NetworkConnectionError.NoError;
		}

		public static void Disconnect()
		{
			isServer = false;
		}

		public static void DestroyPlayerObjects(NetworkPlayer playerID)
		{
		}

		public static void RemoveRPCs(NetworkPlayer playerToRemove)
		{
		}
	}

	public sealed class NetworkView : Behaviour
	{
		public void RPC(string name, RPCMode mode, params object[] args)
		{
		}
	}

	public struct NetworkPlayer
	{
		public string ipAddress { get { return "0.0.0.0"; } }
		public int port { get { return 0; } }
	}

	public enum NetworkConnectionError
	{
		NoError = 0,
		ConnectionFailed = 15
	}

	public enum NetworkDisconnection
	{
		LostConnection = 20,
		Disconnected = 19
	}

	public enum RPCMode
	{
		Server = 0,
		Others = 1,
		All = 2
	}

	[AttributeUsage(AttributeTargets.Method)]
	public sealed class RPC : Attribute
	{
	}
}
