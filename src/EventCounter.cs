/*
 * Shows a friend-request count badge. Start registers UpdateCount with CD.friendsRequestHelper and
 * OnDestroy removes it, so updates arrive only while the component is alive. Subclasses can
 * override Subscribe and Unsubscribe to attach to another source.
 */
using UnityEngine;

public class EventCounter : MonoBehaviour
{
	public GameObject circle;
	public SpriteLabel countLabel;

	void Start ()
	{
		Subscribe ();
	}
	
	void OnDestroy ()
	{
		Unsubscribe ();
	}

	public virtual void UpdateCount (int newCount)
	{
		SetCount (newCount);
	}

	protected virtual void Subscribe ()
	{
		Debug.Log ("Subscribing friends button");
		CD.friendsRequestHelper.SubscribeFriendRequestUpdates (new FriendsRequestHeleper.OnFriendRequestUpdated (UpdateCount));
	}

	protected virtual void Unsubscribe ()
	{
		Debug.Log ("Unsubscribing friends button");
		CD.friendsRequestHelper.UnsubscribeFriendRequestUpdates (new FriendsRequestHeleper.OnFriendRequestUpdated (UpdateCount));	
	}

	private void SetCount (int count)
	{
		// A count above zero shows the circle and writes the number. Zero or a negative count only
		// hides the circle, so the label keeps its last text.
		if (count > 0) {
			Debug.Log ("Showing invites count " + count);
			circle.SetActive (true);
			countLabel.Text = count.ToString ();
		} else {
			Debug.Log ("Hiding invites count");
			circle.SetActive (false);
		}
	}
}
