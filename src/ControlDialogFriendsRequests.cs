using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Lists pending friend invitations split into two scrolls. Entries with `canInvite` set go to
/// received requests, and the rest go to sent requests. `GetRequests` fetches the
/// pending-invitations URL on Start and on every `CD.updatePlayer`. It reports the received count
/// to `CD.friendsRequestHelper` and redraws both lists. Each redraw clears both scrolls and turns
/// both placeholder objects on. Adding a row to a scroll then turns off that scroll's placeholder.
/// Accepting an invitation calls the server and, on success, removes the add button from that row.
/// </summary>
public class ControlDialogFriendsRequests : ControlDialog
{
    public UIScrollList scrollForSentRequests;
    public UIScrollList scrollForRecievedRequests;

    public ControlDialogAddFriendCell cellRequestsPrefab;
    public GameObject noRequests;
    public GameObject noInvitations;

    public GameObject leftFlag;
    public GameObject rightFlag;

    public void Init()
    {

    }

    private void Start()
    {
        // Tints the two flag objects with fixed RGB colours given as 0–255 components scaled to
        // 0–1.
        Utils.SetMaterialColor(leftFlag, new Color(0x0C / 255f,  0x9F / 255f, 0x0D / 255f, 1f), true);
        Utils.SetMaterialColor(rightFlag, new Color(0xFF / 255f, 0xC8 / 255f, 0x00 / 255f, 1f), true);
        GetRequests();
        CD.updatePlayer += GetRequests;
    }

    public void GetRequests()
    {
        ServerQuery.SuccessAction<ControlDialogAddFriends.FriendsFindResponse> successResult = delegate (ControlDialogAddFriends.FriendsFindResponse response, ControlDialogAsync async)
        {
            // The count only covers entries with `canInvite`, and it is left unchanged when
            // `results` is null. The view is still redrawn, which leaves both lists empty with
            // their placeholders shown.
            if (response.results != null)
            {
                int requestCount = response.results.Where(r => r.canInvite == true).Count();
                CD.friendsRequestHelper.UpdateFriendsRequestCount(requestCount);
            }
         
            ViewSentRequests(response.results);
        };

        string uri = ServerGameSettings.getPendingFriendInvitationsUrl();
        StartCoroutine(CD.serverQuery.GetResponse(uri, successResult));
    }

    void OnDestroy()
    {
        CD.updatePlayer -= GetRequests;
    }

    protected override void OnDialogClose()
    {
        CD.updatePlayer -= GetRequests;
        base.OnDialogClose();
    }

    private void OnBack()
    {
        CD.OnCloseCurrentScene();
    }

    /// <summary>
    /// Clearing first means a null list still resets both scrolls to their empty state.
    /// </summary>
    private void ViewSentRequests(List<ControlDialogAddFriends.FriendsFindEntry> friendsList)
    {
        ClearScrollList();
        if (friendsList == null)
        {
            return;
        }
        foreach (var friend in friendsList)
        {
            AddCell(friend);
        }
    }

    private void AddCell(ControlDialogAddFriends.FriendsFindEntry friend)
    {

        // Every row is built from the same prefab in the compact form. Only the target scroll and
        // the placeholder it hides depend on `canInvite`.
        var cell = Instantiate(cellRequestsPrefab) as ControlDialogAddFriendCell;
        cell.handler = gameObject;
        cell.InitSmall(friend);

       

        if (friend.canInvite)
        {
            scrollForRecievedRequests.AddItem(cell.gameObject);
            noInvitations.SetActive(false);
        }
        else
        {
            scrollForSentRequests.AddItem(cell.gameObject);
            noRequests.SetActive(false);
        }
    }

    /// <summary>
    /// Each scroll's first child is treated as its item container, and its children are destroyed
    /// after `ClearList`.
    /// </summary>
    private void ClearScrollList()
    {
        scrollForSentRequests.ClearList(true);
        TransformExtension.DestroyAllChildren(scrollForSentRequests.transform.GetChild(0));
        scrollForRecievedRequests.ClearList(true);
        TransformExtension.DestroyAllChildren(scrollForRecievedRequests.transform.GetChild(0));
        noRequests.SetActive(true);
        noInvitations.SetActive(true);
    }

    /// <summary>
    /// The button's `Control` is cast to the row type, and the row's `friend.memberNo` selects the
    /// invitation to accept.
    /// </summary>
    private void OnAcceptInvitation(Control ctrl)
    {
        var cell = ctrl as ControlDialogAddFriendCell;

        ServerQuery.SuccessAction<Model.PlayerProfile> successResult = delegate (Model.PlayerProfile response, ControlDialogAsync async)
        {
            cell.DestroyAddButton();
        };

        string uri = ServerGameSettings.getAcceptFriendInvitationUrl(cell.friend.memberNo);
        StartCoroutine(CD.serverQuery.GetResponse(uri, successResult));

        Debug.LogError(ctrl.data);
    }
}
