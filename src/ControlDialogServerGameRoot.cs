/*
 * Turns lobby choices into matches. Synchronous friend battles get a match server from the
 * matchmaking query; duels use gameHost and port, or peer discovery when FightOnClients is on.
 * InitNetworkMatch replaces the TCP client and the match state objects before the base class's
 * ready flow runs. Non-synchronous battles request an offline fight and load a separate battle
 * level. Battle scenes open and close behind camera fades, and OnEndBattle ends the match, tears
 * down the scene, refreshes the player if a tournament finished, and broadcasts event updates.
 */
using UnityEngine;
using System.Net;


public class ControlDialogServerGameRoot : ControlDialogServerGameBase
{
	/// <summary>
	/// Match server used for duels when FightOnClients is off.
	/// </summary>
	public string gameHost;
	public int port;

    /// <summary>
    /// Set to Duel by OnPvpBattle, and to Friend for invited synchronous battles and for offline
    /// battles.
    /// </summary>
    public BattleType battleType = BattleType.None;

	private ControlDialogBattle battle;
    /// <summary>
    /// Set by OnTournamentFinished and consumed once by UpdatePlayer.
    /// </summary>
    private bool needUpdatePlayer = false;

    public enum BattleType
    {
        None,
        Friend,
        Duel
    }

    void Start()
    {
        Init();
    }

    /// <summary>
    /// Any existing ProtocolTCPClient is ended and destroyed immediately, so the object carries
    /// only the new one. FightOnClients selects client-side state objects; otherwise the
    /// server-protocol types that OnReady needs are installed. OnMultiplayerGameConfigured is
    /// subscribed again because the ConfigureState object is new.
    /// </summary>
    void InitNetworkMatch (string adress, int port)
    {
        ProtocolTCPClient client = gameObject.GetComponent<ProtocolTCPClient>();
        if (client != null)
        {
            Match.Instance.EndGame();
            DestroyImmediate(client);
        }
        client = gameObject.AddComponent<ProtocolTCPClient>();
        client.connectToIp = adress;
        client.kServerPort = port;
        Match.Instance.protocol = client;
        Match.Instance.uniqueId = CD.core.memberNo.ToString();
        if (FeatureUpdateManager.FightOnClients)
        {
            Match.Instance.RoundState = new MatchRoundState();
            Match.Instance.ConfigureState = new MatchConfigureState(); 
        }
        else
        {
            Match.Instance.RoundState = new MatchRoundStateServerProtocol();
            Match.Instance.ConfigureState = new MatchConfigureStateServerProtocol();
        }
        Match.Instance.ConfigureState.OnCompleted += new System.Action(OnMultiplayerGameConfigured);
        Match.Instance.Init();
    }

    /// <summary>
    /// The player is requested only when flagged, and the flag is cleared either way.
    /// </summary>
    void UpdatePlayer()
    {
        if (needUpdatePlayer)
        {
            CD.RequestPlayer(null);
        }
        needUpdatePlayer = false;
    }

    protected override void OnEndBattle()
    {
        Match.Instance.EndGame();
        TryEndBattle();
        UpdatePlayer();
        UpdateEvent();
    }

    /// <summary>
    /// Does nothing when no battle is open. Otherwise, behind a fade, it closes the battle, shows
    /// the UI and may open an interstitial.
    /// </summary>
    public void TryEndBattle()
    {
        if (battle == null)
        {
            return;
        }
        CameraFade.Instance.FadeOutIn(delegate ()
                                      {
                                          CloseBattleDialog();
                                          CD.ShowUiScreen();
                                          OpenCharboost();
                                      });

    }

    void OpenCharboost()
    {
        // The interstitial opens only when the feature flag is on and the player is not premium.
        if (FeatureUpdateManager.Chartboost && !CD.player.premium)
        {
            Debug.Log("Opening Chartboost: duel or firend battle");
            ChartboostSDK.Chartboost.showInterstitial(ChartboostSDK.CBLocation.locationFromName("Duel_Complete"));
        }
    }

    public void CloseBattleDialog()
    {
        if (battle != null)
        {
            battle.CloseDialog();
            battle = null;
        }
    }

    /// <summary>
    /// Matchmaking reply shape, also sent as the request body in OnDiscoverNet to report a
    /// discovered peer.
    /// </summary>
    public class MatchMaker
    {
        public long playerId;
        public long friendId;
        public string serverHost;
        public int serverPort;
        public bool matching;
    }

    public void OnSyncFriendBattle(FriendInfo friend)
    {
        OnSyncFriendBattle(friend.memberNo, true);
    }

    /// <summary>
    /// A reply without a serverHost stops here without connecting. Otherwise the opponent id comes
    /// from the reply's friendId.
    /// </summary>
    public void OnFindFriendBattle()
    {
        ServerQuery.SuccessAction<MatchMaker> successCB = delegate(MatchMaker response, ControlDialogAsync async)
        {
            if (string.IsNullOrEmpty(response.serverHost))
            {
                return;
            }

            InitNetworkMatch(response.serverHost, response.serverPort);
            Debug.LogError("Player " + response.playerId + " friend " + response.friendId + " serverHost " + response.serverHost +
                           ":" + response.serverPort + " matching " + response.matching);
            Lobby.Tournament tournament = CD.player.friends.tournament;
            string opponentId = response.friendId.ToString();
            OnReady(true, tournament, opponentId);

        };
        string url = ServerGameMessages.getMatchFindUrl(CD.core.memberNo);
        StartCoroutine(CD.serverQuery.GetResponse<MatchMaker>(url, successCB, string.Empty, false));
    }

    /// <summary>
    /// Connects to the server from the reply and readies with the friends tournament. The invite is
    /// sent only when OnReady succeeded and sendInviteToFriend is true.
    /// </summary>
    public void OnSyncFriendBattle(long memberNo, bool sendInviteToFriend = false)
    {
        ServerQuery.SuccessAction<MatchMaker> successCB = delegate(MatchMaker response, ControlDialogAsync async)
        {
            InitNetworkMatch(response.serverHost, response.serverPort);
            Debug.LogError("Player " + response.playerId + " friend " + response.friendId + " serverHost " + response.serverHost +
                           ":" + response.serverPort + " matching " + response.matching);
            Lobby.Tournament tournament = CD.player.friends.tournament;
            string opponentId = memberNo.ToString();
            if (OnReady(true, tournament, opponentId))
            {
                if (sendInviteToFriend)
                {
                    battleType = BattleType.Friend;
                    CD.core.FightWithOpponent(tournament.tournament.id, opponentId);
                }
            }
        };
        Debug.LogError("Friend member no " + memberNo);
        string url = ServerGameMessages.getMatchMakeUrl(CD.core.memberNo, memberNo);
        StartCoroutine(CD.serverQuery.GetResponse<MatchMaker>(url, successCB, string.Empty, true));
    }

    public bool OnNonSyncFriendBattle(Lobby.Tournament t, FriendInfo friend)
    {
        return OnNonSyncBattle(t, friend.memberNo);
    }

    public bool OnNonSyncBotBattle(Lobby.Tournament t)
    {
        return OnNonSyncBattle(t, 0);
    }

    /// <summary>
    /// Id 0 is what OnNonSyncBotBattle passes for a bot opponent. It returns true as soon as the
    /// request starts, before the reply; false on expired stamina or a null tournament.
    /// </summary>
    private bool OnNonSyncBattle(Lobby.Tournament t, long id)
    {
        if (!CheckEnergy())
        {
            return false;
        }

        if (t == null)
        {
            return false;
        }
        Match.Instance.isSyncBattle = false;
        ServerQuery.SuccessAction<OfflineFight> successCB = delegate(OfflineFight response, ControlDialogAsync async)
        {
            ShowOfflineBattleDialog(response);
        };
        string url = ServerGameMessages.getOfflineBattleUrl(t.tournament.id, id);
        StartCoroutine(CD.serverQuery.GetResponse<OfflineFight>(url, successCB, string.Empty, true));

        return true;
    }

    public class OfflineFight
    {
        public string uniqueId;
        public Model.Opponent player;
        public Model.Opponent rival;
        public Model.Background background;
    }

    /// <summary>
    /// With FightOnClients, discovery runs in parallel with the client waiting popup. Otherwise it
    /// connects to gameHost:port and uses the server-protocol ready flow.
    /// </summary>
    public bool OnPvpBattle(bool sync, Lobby.Tournament t, string opponentId = "")
    {
        
        battleType = BattleType.Duel;
        if (FeatureUpdateManager.FightOnClients)
        {
            ConnectionP2P.Discover(OnDiscoverNet);
            return OnReadyClient(t, opponentId);
        }
        InitNetworkMatch(gameHost, port);
        return OnReady(sync, t, opponentId);
    }

    /// <summary>
    /// Ignored once the waiting popup is gone, meaning the wait was cancelled or timed out. It
    /// reports the discovered address using the tournament stored by OnReadyClient. When the reply
    /// arrives, it always reinitializes the network match, but connects only if the popup still
    /// exists.
    /// </summary>
    void OnDiscoverNet(IPAddress ip, int port)
    {
        if (popupDialog == null)
        {
            return;
        }
        ServerQuery.SuccessAction<MatchMaker> successCB = delegate(MatchMaker response, ControlDialogAsync async)
        {
            InitNetworkMatch(response.serverHost, response.serverPort);
            if (popupDialog != null)
            {
                string playerName = Match.Instance.playerName;
                Match.Instance.isSyncBattle = true;
                Match.Instance.DisconnectedState.Connect(playerName);
            }
        };
        MatchMaker body = new MatchMaker();
        body.serverHost = ip.ToString();
        body.serverPort = port;
        body.playerId = CD.core.memberNo;
        string url = ServerGameMessages.getClientOnlineBattleUrl(tournament.tournament.id);
        StartCoroutine(CD.serverQuery.GetResponse<MatchMaker>(url, successCB, MiniJSON.JsonEncode(body), true));
    }

    /// <summary>
    /// Broadcasts only while a daily tournament exists.
    /// </summary>
    void UpdateEvent()
    {
        if (CD.player.league.dailyTournament != null)
        {
            BroadcastMessage("OnUpdateEvent", SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// Closes any previous battle, then loads the server battle level behind a fade and initializes
    /// it with both knights and the background from Match.
    /// </summary>
    protected override void ShowBattleDialog()
    {
        CloseBattleDialog();
        CameraFade.Instance.FadeOutIn(delegate()
                                      {
                                          LoadDialogLevel("battleServer", delegate(ControlDialog d)
                                                                          {
                                                                              CD.HideUiScreen();
                                                                              battle = (ControlDialogBattle) d;
                                                                              battle.Init(Match.Instance.playerKnight,
                                                                                          Match.Instance.enemyKnight,
                                                                                          Match.Instance.background,
                                                                                          Match.Instance.enemyKnight.knightLevel);
                                                                          }, true);
                                      });
    }

    /// <summary>
    /// Uses the knights and background from the offline fight reply rather than from Match.
    /// </summary>
    protected void ShowOfflineBattleDialog(OfflineFight fight)
    {
        battleType = BattleType.Friend;
        CloseAllPopUpDialogs();
        CloseBattleDialog();
        CameraFade.Instance.FadeOutIn(delegate()
                                      {
                                          LoadDialogLevel("battleOffline", delegate(ControlDialog d)
                                                                           {
                                                                               CD.HideUiScreen();
                                                                               battle = (ControlDialogOfflineBattle) d;
                                                                               battle.handler = gameObject;
                                                                               Model.Knight enemy = fight.rival.GetKnight();
                                                                               Model.Knight player = fight.player.GetKnight();
                                                                               battle.Init(player, enemy, fight.background);
                                                                           }, false);
                                      });
    }

    /// <summary>
    /// Entry point for offline battles, which supply their results directly instead of through the
    /// server results query.
    /// </summary>
    public void OnOfflineBattleFinished(Model.TournamentResultsServerGame results)
    {
        tournamentResults = results;
        ShowPrizeDialog(tournamentResults.roundFinishResult);
    }

    /// <summary>
    /// Flags a player refresh. If the finished tournament is the current daily one, a reward
    /// message shows the first listed prize, which requires at least one prize; both close events
    /// call OnEndBattle, so ending waits for the message. Otherwise OnEndBattle runs at once.
    /// </summary>
    protected override void OnTournamentFinished()
    {
        BroadcastMessage("OnEventFinished", SendMessageOptions.DontRequireReceiver);
        needUpdatePlayer = true;

        Debug.LogError("TODO handle event");
        Lobby.Tournament dailyTournament = CD.player.league.dailyTournament;
        if (dailyTournament != null && tournament != null &&
            tournament.tournament != null &&
            tournament.tournament.id == dailyTournament.tournament.id)
        {
            string text = Locale.T("daily_tournament_end", tournament.description.name);
            DialogMessageBox msgBox =
                DialogMessageBox.ShowRewardMessage(
                                                   gameObject, text,
                                                   new Model.Price(tournament.description.prizes[0].gold, tournament.description.prizes[0].crystals),
                                                   Locale.T("prize_reward_caption"));
            msgBox.eventName = "OnEndBattle";
            msgBox.eventNameCancel = "OnEndBattle";
        }
        else
        {
            OnEndBattle();
        }
    }
}
