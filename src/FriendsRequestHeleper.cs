/*
 * Keeps the last friend request count and broadcasts changes through a static event. New
 * subscribers get the cached count immediately. The event is static while the cache belongs to
 * each instance.
 */
using UnityEngine;

public class FriendsRequestHeleper : MonoBehaviour
{
    public delegate void OnFriendRequestUpdated(int count);

    private int cachedFriendRequestCount = 0;

    /// <summary>
    /// Starts with an empty delegate so raising the event never finds it null.
    /// </summary>
    public static event OnFriendRequestUpdated updateFriendRequestCount = delegate { };

    public void UpdateFriendsRequestCount(int count)
    {
        Debug.Log("Updating friend invites count to " + count);
        this.cachedFriendRequestCount = count;
        updateFriendRequestCount(count);
    }

    public void SubscribeFriendRequestUpdates(OnFriendRequestUpdated update)
    {
        updateFriendRequestCount += update;
        update(this.cachedFriendRequestCount);
    }

    public void UnsubscribeFriendRequestUpdates(OnFriendRequestUpdated update)
    {
        updateFriendRequestCount -= update;
    }

    public void LoadFriends()
    {
        Debug.Log("Loading friends from server...");
        // The reply is received but not used here.
        ServerQuery.SuccessAction<Model.PlayerProfile> responseUpdateFriendRequest = delegate(Model.PlayerProfile response, ControlDialogAsync async)
        {
        };
        string url = ServerGameSettings.getLoadFriendsUrl();
        // The request runs on CD.Get, not on this component.
        CD.Get.StartCoroutine(CD.serverQuery.GetResponse<Model.PlayerProfile>(url, responseUpdateFriendRequest, string.Empty, true));
    }
}
