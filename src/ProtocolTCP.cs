/*
 * Peer-to-peer protocol built on Unity's legacy Network API, in which the same component acts as
 * host or client depending on isServer. Packets travel as an RPC to ReceivedData on the other
 * side, which raises OnReceivedMessage there. Unity network messages drive the connected flag and
 * the OnConnect, OnDisconnect and OnConnectFailed events. The client is driven through
 * OnConnectedToServer, and the host through OnPlayerConnected and OnPlayerDisconnected.
 */
using UnityEngine;

public class ProtocolTCP : MonoBehaviour, IProtocolBase, IProtocol
{
    public string connectToIp = "127.0.0.1";

    public int kServerPort = 10006;
    
    public bool connected;
    public string peerId;
	public bool isServer;

	public NetworkView networkView;
	
    public event ProtocolDelegates.ProcessMessageDelegate OnReceivedMessage = delegate {};
    public event ProtocolDelegates.DisconnectDelegate OnDisconnect = delegate {};
    public event ProtocolDelegates.ConnectDelegate OnConnect = delegate {};
    public event ProtocolDelegates.ConnectFailed OnConnectFailed = delegate {};

    public void Connect(string displayName)
    {
		if (isServer) {
			// The host allows one incoming connection and uses no NAT punch-through; connected
			// stays false until a player joins.
			Network.InitializeServer (1,kServerPort, false);
		} else {
			Network.Connect(connectToIp, kServerPort);
		}
    }
    
    public void Disconnect()
    {
        Network.Disconnect();
        connected = false;
    }
    
    public bool IsConnected { get { return connected; } }

    public bool SendMessage(string packet, bool reliably)
    {
		// RPCMode.Others runs ReceivedData on every other peer through the assigned networkView,
		// which must be set before any send.
		networkView.RPC ("ReceivedData", RPCMode.Others, packet);
        return true;
    }

    [RPC]
    public void ReceivedData(string packet)
    {
		OnReceivedMessage (packet);
    }

	void OnConnectedToServer() {
        Debug.Log("[ProtocolTCP] Connected to server");
        connected = true;
        OnConnect("Somebody");
	}

	void OnDisconnectedFromServer(NetworkDisconnection info) {
		if (Network.isServer) {
			Debug.Log("[ProtocolTCP] Local server connection disconnected");
		}else {
			if (info == NetworkDisconnection.LostConnection)
				Debug.Log("[ProtocolTCP] Lost connection to the server");
			else
				Debug.Log("[ProtocolTCP] Successfully diconnected from the server");
		}
		connected = false;
		OnDisconnect ();
	}

	void OnFailedToConnect(NetworkConnectionError error) {
		Debug.Log("[ProtocolTCP] Could not connect to server: " + error);
		OnConnectFailed ();
	}

	void OnServerInitialized() {
		Debug.Log("[ProtocolTCP] Server initialized and ready");
	}
	
	void OnPlayerConnected(NetworkPlayer player) {
		Debug.Log("[ProtocolTCP] Player connected from " + player.ipAddress + ":" + player.port);
        connected = true;
        OnConnect("player2");
	}
	
	void OnPlayerDisconnected(NetworkPlayer player) {
		Debug.Log("[ProtocolTCP] Clean up after player " + player);
		// Removes the departed player's buffered RPCs and network-instantiated objects before the
		// disconnect event is raised.
		Network.RemoveRPCs(player);
		Network.DestroyPlayerObjects(player);
        connected = false;
        OnDisconnect();
	}
}
