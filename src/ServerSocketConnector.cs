/*
 * Scene-persistent singleton that owns the binary protocol link to the game server and a
 * three-state machine: disconnected, connecting and transferring. Init stores the protocol and
 * enters the disconnected state. Connect, OnConnected, OnConnectFailed and OnDisconnected switch
 * states, with each state's Exit running before the next Enter. Incoming bytes are parsed into
 * Message objects and raised through onReceivedMessage, and outgoing messages are sent as
 * name##data UTF-8 text.
 */
using UnityEngine;
using System.Linq;
using System.Text;

public class ServerSocketConnector : MonoBehaviour {
    public const string SESSION_ERROR = "illegal_session";
    public const string CRYSTAL_UPDATE = "CRYSTALS";
    public const string SERVER_BUSY_ERROR = "Service Unavailable";
    public const string NOTIFICATION = "NOTIFICATION";
    public const string CHANGE_FRIENDS_STATE = "CHANGE_FRIENDS_STATE";

    //Server UPDATEINFO ##OK##playerUpdateData##recievedData
    public const string SEPARATOR = "##";
    

    /// <summary>
    /// Set in Awake, so the last instance to wake replaces any earlier one.
    /// </summary>
    private static ServerSocketConnector _Instance;
    public static ServerSocketConnector Get { get { return _Instance; } }

    protected IProtocolBinary protocol;

    public IServerConnectionState state;

    /// <summary>
    /// State objects are created once and reused, so the is* checks compare against these exact
    /// instances.
    /// </summary>
    ServerDisconectState disconectState = new ServerDisconectState();
    ServerConnectState connectState = new ServerConnectState();
    ServerTransferState transferState = new ServerTransferState();

    public delegate void ReceivedMessageDelegate(Message message);
    public event ReceivedMessageDelegate onReceivedMessage;
    
    public class Message
    {
        public string id;
        public string name;
        public string data;
        public string playerUpdateData;
        public string recievedData;
        public string error;
        public bool recieved;
        public float elapsedTime;
        public ControlDialogWaitingForServer.HideWaitingHandler waitingHandler;

        public bool HasError() { return error != null; }
    }

    // Use this for initialization
    void Awake()
    {
        DontDestroyOnLoad(this);
        _Instance = this;
    }

    // Update is called once per frame
    void Update()
    {
        if (state != null)
        {
            state.Update();
        }
    }
    
    /// <summary>
    /// Exits the current state and detaches the protocol events, so a destroyed connector receives
    /// no further callbacks.
    /// </summary>
    void OnDestroy()
    {
        if (state != null)
        {
            state.Exit();
            state = null;
        }

        if (protocol != null)
        {
            protocol.OnDisconnect -= OnDisconnected;
            protocol.OnReceivedData -= OnReceivedMessage;
            protocol = null;
        }
    }
    
    public void Init(IProtocolBinary protocol)
    {
        this.protocol = protocol;
        SwitchToState(null, disconectState);
    }

    void SwitchToState(IServerConnectionState fromState, IServerConnectionState newState)
    {
        // A mismatched fromState is logged but the switch still happens. The public callers pass
        // the current state, so only Init's null skips the comparison.
        if (fromState != null && state != null && fromState != state)
        {
            Debug.LogError("[ServerSocketConnector] ERROR! Trying to switch state from wrong state. Current state: " + state.GetType() + " trying state: " + fromState.GetType());
        }

        if (state != null)
            state.Exit();

        state = newState;
        state.Enter(protocol);
    }
    
    public void Connect()
    {
        SwitchToState(state, connectState);
    }
    
    public void OnConnected()
    {
        SwitchToState(state, transferState);
    }
    
    public void OnConnectFailed()
    {
        Debug.LogError("ConnectFailed");
        SwitchToState(state, disconectState);
    }
    
    public void OnDisconnected()
    {
        SwitchToState(state, disconectState);
    }

    public bool isDisconnected()
    {
        return state == disconectState;
    }

    public bool isConecting()
    {
        return state == connectState;
    }

    public bool isConected()
    {
        return state == transferState;
    }

    public void OnReceivedMessage(byte[] packet)
    {
        var text = Encoding.UTF8.GetString(packet);

        var parssedData = text.Split(new string[] { SEPARATOR }, System.StringSplitOptions.None);

        Message message = new Message();
        // Exactly four parts are expected. For example, "UPDATEINFO##OK##p##r" gives name
        // UPDATEINFO, no error, playerUpdateData p and recievedData r; any status other than OK
        // becomes the error text.
        if (parssedData.Length == 4)
        {
            message.name = parssedData[0];
            if (parssedData[1] != "OK")
                message.error = parssedData[1];
            message.playerUpdateData = parssedData[2];
            message.recievedData = parssedData[3];
        }
        else
        {
            // A malformed packet is still raised, as a Message with every field null, so HasError
            // reports false.
            Debug.LogError("OnReceivedMessage wrong format!  length : " + parssedData.Length + " "  + text);
        }

        if (onReceivedMessage != null)
            onReceivedMessage(message);
    }

    public void SendMessage(Message message) {
        // Sends the name, the separator and the data as UTF-8 with no framing added; Init must
        // have supplied the protocol first.
        string text = message.name;
        text += SEPARATOR;
        text += message.data;

        var packet = Encoding.UTF8.GetBytes(text);
        protocol.SendMessage(packet);
    }
}
