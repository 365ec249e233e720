/*
 * Text protocol over a ChunkConnector component on the same GameObject. Connect replaces any
 * existing connector, subscribes to its connect, disconnect and message callbacks, and dials
 * connectToIp on kServerPort. Each incoming chunk restarts a 40-second timer whose expiry calls
 * Disconnect; PING chunks are answered and swallowed, and others reach OnReceivedMessage. Teardown
 * happens in OnDisconnectedFromServer, which unsubscribes and destroys the connector.
 */
using System.Collections;
using UnityEngine;

public class ProtocolTCPClient : MonoBehaviour, IProtocolBase, IProtocol
{
    public string connectToIp;
    public int kServerPort = 10006;

    protected ChunkConnector connector;
    
    public event ProtocolDelegates.ProcessMessageDelegate OnReceivedMessage = delegate {};
    public event ProtocolDelegates.DisconnectDelegate OnDisconnect = delegate {};
    public event ProtocolDelegates.ConnectDelegate OnConnect = delegate {};
    public event ProtocolDelegates.ConnectFailed OnConnectFailed = delegate {};
    
    public void Connect(string displayName)
    {
        // Reconnecting discards the previous connector rather than reusing it, after first
        // removing its disconnect handler.
        if (connector != null)
        {
            connector.OnDisconnected -= OnDisconnectedFromServer;
            DestroyImmediate(connector);
        }

        connector = gameObject.AddComponent<ChunkConnector>();
        connector.OnConnected += OnConnectedToServer;
        connector.OnDisconnected += OnDisconnectedFromServer;
        connector.OnMessage += OnChunkRecieved;

        connector.Connect(connectToIp, kServerPort);
    }
    
    public void Disconnect()
    {
        // Only asks the connector to close; unsubscribing and destroying it is done in
        // OnDisconnectedFromServer.
        if (connector != null) {
            connector.Disconnect();
        }
    }
    
    public bool IsConnected { get { return connector != null && connector.IsConnected(); } }

    public bool SendMessage(string packet, bool reliably)
    {
        if (connector != null) {
            connector.Send(packet);
            return true;
        }
        return false;
    }
    
    public void OnChunkRecieved(string packet)
    {
        ScheduleDisconnect();

        string messageType = null;
        Hashtable data = null;

        // Only an exact PING matches. It is answered through SendMessage and not forwarded, but it
        // has still restarted the timeout above.
        if (packet == "PING")
        {
            this.SendMessage("PING", (Hashtable)null, true);
            return;
        }

        OnReceivedMessage(packet);
    }

    private void OnConnectedToServer()
    {
        OnConnect("Somebody");
    }
    
    private void OnDisconnectedFromServer()
    {
        // Cancels the pending timeout so DisconnectByTimeout cannot fire after the connection is
        // already gone.
        CancelInvoke();
        if (connector != null)
        {
            connector.OnConnected -= OnConnectedToServer;
            connector.OnDisconnected -= OnDisconnectedFromServer;
            connector.OnMessage -= OnChunkRecieved;
            DestroyImmediate(connector);
            connector = null;
        }
        OnDisconnect();
    }
    
    private void OnFailedToConnect(NetworkConnectionError error)
    {
        Debug.LogError("[ProtocolTCPClient] Could not connect to server: " + error);
        OnConnectFailed();
    }
    
    private void OnServerInitialized()
    {
        Debug.Log("[ProtocolTCPClient] Server initialized and ready");
    }

    private void ScheduleDisconnect()
    {
        CancelInvoke();
        Invoke("DisconnectByTimeout", 40f);
    }

    private void DisconnectByTimeout()
    {
        Debug.Log("DisconnectByTimeout");
        Disconnect();
    }
}
