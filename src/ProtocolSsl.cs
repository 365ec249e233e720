/*
 * Binary protocol over a ChunkConnectorBinary component that Connect adds to the same GameObject
 * and points at connectToIp and kServerPort. Connector callbacks become OnConnect and
 * OnDisconnect. OnDataChunkRecieved restarts a 40-second inactivity timer, answers packets that
 * begin with the PING bytes with PING, and passes all others to OnReceivedData.
 * OnDisconnectedFromServer unsubscribes and destroys the connector, leaving IsConnected false
 * until the next Connect.
 */
using System.Collections;
using UnityEngine;
using System.Text;

public class ProtocolSsl : MonoBehaviour, IProtocolBase, IProtocolBinary
{
    public string connectToIp;
    public int kServerPort = 10006;

    protected ChunkConnectorBinary connector;

    public event ProtocolDelegates.ProcessDataDelegate OnReceivedData = delegate { };
    public event ProtocolDelegates.DisconnectDelegate OnDisconnect = delegate { };
    public event ProtocolDelegates.ConnectDelegate OnConnect = delegate { };
    public event ProtocolDelegates.ConnectFailed OnConnectFailed = delegate { };

    private byte[] PING;

    void Awake()
    {
        // Awake fills PING, and StartsWithPing reads PING.Length, so packets must not be handled
        // before Awake has run.
        PING = Encoding.UTF8.GetBytes("PING");
    }

    public void Connect(string protocolType)
    {
        connector = gameObject.AddComponent<ChunkConnectorBinary>();
        connector.OnConnected += OnConnectedToServer;
        connector.OnDisconnected += OnDisconnectedFromServer;

        connector.Connect(connectToIp, kServerPort);
    }

    public void Disconnect()
    {
        if (connector != null)
        {
            Debug.LogError("Disconnect protocol");
        }
    }

    public bool IsConnected { get { return connector != null && connector.IsConnected(); } }


    public bool SendMessage(byte[] packet)
    {
        if (connector != null)
        {
            connector.Send(packet);
            return true;
        }
        return false;
    }

    public void OnDataChunkRecieved(byte[] packet)
    {
        ScheduleDisconnect();

        string messageType = null;
        Hashtable data = null;

        if (StartsWithPing(packet))
        {
            SendMessage(PING);
            return;
        }

        OnReceivedData(packet);
    }

    /// <summary>
    /// This is a prefix test, not equality: PING followed by more bytes also counts, while null or
    /// shorter packets return false.
    /// </summary>
    private bool StartsWithPing(byte[] packet)
    {
        if (packet == null)
            return false;

        if (packet.Length < PING.Length)
            return false;

        for (int i = 0; i < PING.Length; ++i)
        {
            if (packet[i] != PING[i])
                return false;
        }
        return true;
    }

    private void OnConnectedToServer()
    {
        OnConnect("SSL");
    }

    private void OnDisconnectedFromServer() {
        // Unity's overloaded equality reports a destroyed component as null, so this guards
        // against a callback arriving after the component was destroyed.
        if (this == null) {
            Debug.LogError("BUG Protocol already destoyred!!!");
            return;
        }
        if (connector != null)
        {
            connector.OnConnected -= OnConnectedToServer;
            connector.OnDisconnected -= OnDisconnectedFromServer;
            DestroyImmediate(connector);
            connector = null;
        }
        OnDisconnect();
    }

    private void OnFailedToConnect(NetworkConnectionError error)
    {
        Debug.Log("[ProtocolSsl] Could not connect to server: " + error);
        OnConnectFailed();
    }

    private void OnServerInitialized()
    {
        Debug.Log("[ProtocolSsl] Server initialized and ready");
    }

    private void ScheduleDisconnect()
    {
        // CancelInvoke with no argument cancels every pending Invoke on this component, so each
        // chunk pushes the 40-second timeout back to its start.
        CancelInvoke();
        Invoke("DisconnectByTimeout", 40f);
    }

    private void DisconnectByTimeout()
    {
        Disconnect();
    }
}
