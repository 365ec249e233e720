/*
 * Builds and refreshes the scrollable friends list for the current player. It reads
 * `CD.player.friends` on Start and on every `CD.updatePlayer` event. Each load clears the scroll
 * and sorts a copy of the friends by rating. It then adds one row per friend, with a separate
 * prefab for the player's own entry. A static event lets outside code push online-status changes
 * into every open dialog. Each dialog copies those flags onto the matching `FriendInfo` objects
 * and re-initialises its existing rows instead of rebuilding them. Both subscriptions are removed
 * on close and again on destroy.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ControlDialogFriends : ControlDialog
{
    public UIScrollList scroll;
    

    public ControlFriendsLine cellPrefab;
    public ControlFriendsLine playerCellPrefab;
    public ControlEmptyLine cellEmptyPrefab;

    public StaminaBar pvpBar;
    public GameObject energyIcon;
    private float friendsCount = 0f;
    private GameObject iconStamina;
    private float syncTime = 10;

    public override void Awake()
    {
        base.Awake();
        // iPad screens get 40 extra units of viewable height in the scroll.
        if (Utils.IsIpad())
        {
            scroll.viewableArea += new Vector2(0, 40f);
        }
    }

    private void Start()
    {
        base.Start();
        //Compress Z
        Utils.CompressZ(transform);
        Sync();

        // From here on, every player update rebuilds the whole list, and online-status pushes only
        // refresh the rows already shown.
        CD.updatePlayer += Sync;
        changeFriendState += DoUpdateFriends;
    }

    private void Sync()
    {
        LoadFriends();
    }

    private delegate void OnChangeFriendState(FriendsUpdateInfoList list);
    /// <summary>
    /// Starting the event with an empty delegate means `UpdateFriends` can invoke it even when no
    /// dialog is subscribed.
    /// </summary>
    private static event OnChangeFriendState changeFriendState = delegate { };

    /// <summary>
    /// Static entry point: it forwards the list to every live dialog instance that has subscribed
    /// `DoUpdateFriends`.
    /// </summary>
    public static void UpdateFriends(FriendsUpdateInfoList list)
    {
        changeFriendState(list);
    }

    private void DoUpdateFriends(FriendsUpdateInfoList list)
    {
        UpdateFrindsInfo(list);
        UpdateFriendViews();
    }

    /// <summary>
    /// Entries are matched by `memberNo`, and the `online` flag is written straight onto the shared
    /// `FriendInfo` in `CD.player.friends`. Entries with no matching friend are ignored, and a null
    /// list or null `players` does nothing.
    /// </summary>
    private void UpdateFrindsInfo(FriendsUpdateInfoList list)
    {
        if (list != null && list.players != null)
        {
            list.players.ForEach(p =>
            {
                var player = CD.player.friends.friends.Find(f => f.memberNo == p.memberNo);
                if (player != null)
                {
                    player.isOnline = p.online;
                }
            });
        }
    }
   
    protected override void OnDialogClose()
    {
        base.OnDialogClose();
        // Unsubscribing again in `OnDestroy` is harmless, because removing a handler that is not
        // attached does nothing in C#.
        Usubscribe();
    }

    private void OnDestroy()
    {
        Usubscribe();
    }

    private void Usubscribe()
    {
        changeFriendState -= DoUpdateFriends;
        CD.updatePlayer -= Sync;
    }

    /// <summary>
    /// Returns a new list, so sorting does not reorder `CD.player.friends.friends`. The comparison
    /// is `y - x`, which gives descending rating: for ratings 5 and 12 it yields 7, so 12 comes
    /// first.
    /// </summary>
    private List<FriendInfo> GetFriends()
    {
        List<FriendInfo> friends = new List<FriendInfo>();
        foreach (var friend in CD.player.friends.friends)
        {
            friends.Add(friend);
        }

        friends.Sort((x, y) =>
        {
            return y.rating - x.rating;
        });
        return friends;
    }

    /// <summary>
    /// Rows without a `ControlFriendsLine`, such as the empty invite row, are skipped. The others
    /// re-read the `FriendInfo` they already hold.
    /// </summary>
    private void UpdateFriendViews()
    {
        Debug.Log("Updating friend views " + scroll.Count);
        for (int i = 0; i < scroll.Count; i++)
        {
            IUIListObject item = scroll.GetItem(i);
            ControlFriendsLine line = item.gameObject.GetComponent<ControlFriendsLine>();
            if (line != null)
            {
                Debug.Log(line.friend.memberNo + " " + line.friend.isOnline);
                line.Reinit();
            }
        }
    }

    private void LoadFriends()
    {
        Debug.Log("Loading friends... count: " + CD.player.friends.friends.Count);

        // The old rows must be cleared first, because every path below only appends.
        Clear();
        if (HandleNoFreinds())
        {
            return;
        }

        List<FriendInfo> friends = GetFriends();

        foreach (var friend in friends)
        {
            // The player's own entry takes its face and name from the live player data before its
            // row is built.
            if (friend.isPlayer)
            {
                friend.face = CD.player.knight.face;
                friend.name = CD.player.name;
                AddCell(friend, playerCellPrefab);
            }
            else
            {
                var line = AddCell(friend, cellPrefab);
            }
        }
    }

    /// <summary>
    /// Returns true when the list has exactly one entry. In that case it shows that entry with the
    /// player prefab plus an invite prompt, and the caller stops. The reward check runs on every
    /// load, before the count test. With zero entries it returns false and the caller adds no rows.
    /// </summary>
    private bool HandleNoFreinds()
    {
        var friendsData = CD.player.friends;
        friendsData.ShowRewardIfExist();

        if (friendsData.friends.Count == 1)
        {
            Debug.Log("No friends found.");
            if (friendsData.friends.Count > 0)
            {
                AddCell(friendsData.friends[0], playerCellPrefab);
            }
            AddEmptyCell(Locale.T("invite_more_friends"));
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// The first child of the scroll transform is treated as the item container. Its leftover
    /// children are destroyed, and the check only guards the case where the scroll has no children
    /// at all.
    /// </summary>
    private void Clear()
    {
        scroll.ClearList(true);

        
        if(scroll.transform.childCount != 0)
        { 
            TransformExtension.DestroyAllChildren(scroll.transform.GetChild(0));
        }

    }

    private ControlEmptyLine AddEmptyCell(string caption)
    {
        ControlEmptyLine line = (ControlEmptyLine)Instantiate(cellEmptyPrefab);
        // Rows are named by the scroll's child count at the moment they are created.
        line.gameObject.name = scroll.transform.GetChildCount().ToString();

        scroll.AddItem(line.gameObject);

        line.Init(caption);
        line.handler = gameObject;
        return line;
    }
    /// <summary>
    /// Unlike `AddEmptyCell`, this initialises the row before adding it to the scroll. Each row's
    /// `handler` is set to this dialog's `GameObject`.
    /// </summary>
    private ControlFriendsLine AddCell(FriendInfo friendInfo, ControlFriendsLine cellPrefab)
    {
        var line = (ControlFriendsLine)Instantiate(cellPrefab);
        line.gameObject.name = scroll.transform.GetChildCount().ToString();

        line.Init(friendInfo);
        scroll.AddItem(line.gameObject);
        line.handler = gameObject;
        return line;
    }

    /// <summary>
    /// Payload shape for `UpdateFriends`: one online flag per member number.
    /// </summary>
    public class FriendsUpdateInfoList
    {
        public List<FriendUpdateInfo> players;
    }

    public class FriendUpdateInfo
    {
        public long memberNo;
        public bool online;
    }
}
