/*
 * Configures a match through the server. On entry it marks this peer as a client and sends a
 * CONFIGURE message with the version, member number and name, plus the tournament, sync and
 * opponent values set by SetConfigureParams, then marks its own side as sent. The server's reply
 * must carry the same version. If it does, the reply is kept in response, both knights are built
 * from it, and the base class moves on to the ready state.
 */
using UnityEngine;
using Model;

public class MatchConfigureStateServerProtocol : MatchConfigureStateBase
{
    public const string VERSION = "1.1";

    public class ConfigureMessage
    {
        public string name;
        public string memberNo;
        public string version;
        public long tournamentId;
        public bool sync;
        public string opponentId;


        public ConfigureMessage() { }
    }

    public class ConfigureResponse
    {
        public string version;
        public Opponent player;
        public Opponent opponent;

        public ConfigureResponse() { }
    };

    long tournamentId;
    public ConfigureResponse response;
    bool isSync = true;
    string opponentId = "";

    public MatchConfigureStateServerProtocol()
    {
    }

    public long TournamentId { get { return tournamentId; } }

    /// <summary>
    /// Call this before Enter, since Configure reads these fields while the state is being entered.
    /// </summary>
    public void SetConfigureParams(long tournamentId, bool isSync, string opponentId)
    {
        this.tournamentId = tournamentId;
        this.isSync = isSync;
        this.opponentId = opponentId;
    }

    public override void Enter()
    {
        base.Enter();
        SetMessageHandler<ConfigureResponse>("CONFIGURE", ConfigureReceived);

        Configure();
    }

    /// <summary>
    /// Both properties read response, which stays null until a CONFIGURE reply with a matching
    /// version has been handled.
    /// </summary>
    public Opponent opponent { get { return response.opponent; } }
    public Opponent player { get { return response.player; } }

    void Configure()
    {
        match.peerType = Match.PeerType.Client;
        ConfigureMessage msg = new ConfigureMessage()
        {
            version = VERSION,
            memberNo = match.uniqueId,
            name = match.playerName,
            tournamentId = tournamentId,
            sync = isSync,
            opponentId = opponentId
        };
        match.protocol.SendMessage("CONFIGURE",
                              msg, 
                              true);

        base.Configure();
    }

    void ConfigureReceived(ConfigureResponse configure)
    {
        // A version mismatch raises OnIncompatibleVersion and returns before otherSent is set, so
        // the handshake never finishes.
        if (configure.version != VERSION)
        {
            IncompatibleVersion();
            return;
        }
        CheckCurrentState();
        response = configure;
        match.enemyKnight = configure.opponent.GetKnight();
        match.playerKnight = configure.player.GetKnight();


        otherSent = true;
        TryFinish();
    }

    public bool IsSync()
    {
        return isSync;
    }

    // It is bot, also if all fails!
    public bool IsBot()
    {
        // This is checked first so that response is not read once the connection is gone.
        if (Match.Instance.IsDisconected) return true;
        return opponent.isBot;
    }
}
