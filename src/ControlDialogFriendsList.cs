/*
 * Shows the friends tournament: the first prize, a countdown clock, and a ranked row per friend.
 * Awake starts a server request for the tournament URL and re-requests whenever the scene changes
 * to the friends screen. The rows themselves are rebuilt only in `RefreshTable`, which runs on
 * each `CD.updatePlayer` event and reads `CD.player.friends`. Row buttons send messages back to
 * this dialog through `handler`, which lead to synchronous or asynchronous friend battles. Both
 * subscriptions are dropped on close and on destroy, and `isClosed` stops rebuilds after closing.
 */
using System.Collections.Generic;
using UnityEngine;

public class ControlDialogFriendsList : ControlDialog
{
    public ControlTournamentDescription tournamentDescription;
    public Price reward;
    public UIScrollList scroll;

    public ControlFriendsLine friendCellPrefab;
    public ControlFriendsLine playerCellPrefab;

    private bool isClosed;
    private ControlDialogWaitingForServer.HideWaitingHandler waitngHandler;

    public override void Awake()
    {
        base.Awake();
        Fetch();
        CD.updatePlayer += RefreshTable;
        CD.onSceneChanged += OnSceneChange;
    }

    /// <summary>
    /// The success callback only checks `this == null`, which is true for a destroyed Unity object.
    /// The request runs on `CD.Get`'s coroutine host, so it can finish after this dialog is gone.
    /// </summary>
    public void Fetch()
    {
        ServerQuery.SuccessAction<Model.PlayerProfile> successResult = delegate (Model.PlayerProfile response, ControlDialogAsync async)
        {
            if (this == null)
            {
                return;
            }
        };

        string uri = ServerGameSettings.getFriendsTournamentUrl();
        CD.Get.StartCoroutine(CD.serverQuery.GetResponse(uri, successResult));
    }

    private void OnSceneChange(ScreenType toScene)
    {
        if (toScene == ScreenType.friends)
        {
            Fetch();
        }
    }

    /// <summary>
    /// Fields of one leaderboard entry.
    /// </summary>
    public class PlayerInfo
    {
        public string name;
        public long memberNo;
        public int level;
        public int position;
        public int rating;
        public string country;
        public string career;
        public string rank;
        public string color;
    }

    private class Response
    {
        public Model.PlayerProfile playerProfile;
        public List<PlayerInfo> leaderboard;
    }

    private class Request
    {
        public List<long> friendIds;
    }

    private void CheckUseRealNameTerms()
    {
        Preferences prefs = Model.CommonSettings.Get.GetPrefs();

        if (!prefs.GetBool("use_nick_term_ranking"))
        {
            DialogMessageBox.ShowMessage(Locale.T("use_nick_term"));
            prefs.SetBool("use_nick_term_ranking", true);
            prefs.Save();
        }
    }

    private void RefreshTable()
    {
        Debug.Log("Refreshing...");
        // Reads `prizes[0]`, so the tournament description needs at least one prize before this
        // runs.
        var prize = CD.player.friends.tournament.description.prizes[0];
        reward.SetPrice(prize.gold, prize.crystals);
        tournamentDescription.StartClock(CD.player.friends.tournament);

        InitFromFriends();
    }

    /// <summary>
    /// Copies the friends in their stored order. Unlike `ControlDialogFriends`, this list is not
    /// sorted, so it is ranked in that order.
    /// </summary>
    private List<FriendInfo> GetFriends()
    {
        List<FriendInfo> friends = new List<FriendInfo>();
        foreach (var friend in CD.player.friends.friends)
        {
            friends.Add(friend);
        }

        return friends;
    }

    private void InitFromFriends()
    {
        Debug.Log("Updating friends");
        // After `OnDialogClose` this becomes a no-op, even if a player update is still delivered.
        if (isClosed)
        {
            return;
        }
        Clear();
        bool first = true;
        int currentPosition = 0;
        int position = 0;
        int wins = 0;

        List<FriendInfo> friends = GetFriends();

        // Positions are 1-based in list order and written onto the shared `FriendInfo`. For
        // example, with three friends where the player is third, the player gets position 3.
        foreach (var friend in friends)
        {
            ++position;
            if (friend.isPlayer)
            {
                friend.position = position;
                currentPosition = friend.position;
                wins = friend.wins;
                friend.face = CD.player.knight.face;
                friend.name = CD.player.name;
                AddCell(friend, playerCellPrefab);
            }
            else
            {
                friend.position = position;
                AddCell(friend, friendCellPrefab);
            }
        }
    }

    private void OnBack()
    {
        CD.OnCloseCurrentScene();
    }

    private void Clear()
    {
        scroll.ClearList(true);
    }

    protected override void OnDialogClose()
    {
        base.OnDialogClose();
        CD.updatePlayer -= RefreshTable;
        CD.onSceneChanged -= OnSceneChange;
        isClosed = true;
    }

    private void OnDestroy()
    {
        CD.onSceneChanged -= OnSceneChange;
        CD.updatePlayer -= RefreshTable;
    }

    private void OnSyncFight(ControlFriendsLine ctrl)
    {
        // Called via `handler` from a row, and starts a synchronous battle with that row's friend.
        CD.serverGame.OnSyncFriendBattle(ctrl.friend);
    }

    private void OnNonSyncFight(ControlFriendsLine ctrl)
    {
        // The asynchronous battle runs against the current friends tournament, but only if the
        // friend is marked ready. Otherwise a localized message is shown.
        Lobby.Tournament tournament = CD.player.friends.tournament;
        if (ctrl.friend.readyToBattle)
        {
            CD.serverGame.OnNonSyncFriendBattle(tournament, ctrl.friend);
            
        }
        else
        {
            DialogMessageBox.ShowMessage(Locale.T("friends_not_ready_to_battle"));

        }
    }

    private void OnRules()
    {
        Debug.LogError("TODO on rules");
    }

    private void AddCell(FriendInfo friendInfo, ControlFriendsLine cellPrefab)
    {
        var line = (ControlFriendsLine)Instantiate(cellPrefab);
        // Rows are named by their ranking position rather than by child count.
        line.gameObject.name = friendInfo.position.ToString();

        line.Init(friendInfo);
        scroll.AddItem(line.gameObject);

        line.handler = gameObject;
    }
}
