/*
 * Shows one row of the invite list: the name, a numbered label, the invite reward price and an
 * invite button. The button is destroyed when the row is already invited and once an invitation
 * completes, so an invited row never offers it again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class ControlFriendsLineInvite : Control
{
	public ISpriteLabel name;
	/// <summary>
	/// Cooldown in seconds: 1 × 24 × 60 × 60 = 86400, one day.
	/// </summary>
	const int invitationCooldown = 1 * 24 * 60 * 60;
	public Sprite photo;
	public ControlDialogFriendMessage friendMessagePrefab;
	public ControlDialogFriendProfile friendProfilePrefab;

	public GameObject inviteButton;
	public GameObject timer;

	public SpriteText number;

	public Price price;
	
	private ControlDialogWaitingForServer.HideWaitingHandler handler;
	private string color = "[#000000]";
	
	/// <summary>
	/// Shape of one invitation entry.
	/// </summary>
	class InvitaionInfo
	{
		public string displayName;
		public string mid;
		public string memberNo;
	}
	
	/// <summary>
	/// Shape of the server's invite reply: reward, updated profile and the list of invitations.
	/// </summary>
	public class InviteFriendResonse
	{
		public Lobby.Reward result;
		public Model.PlayerProfile playerProfile;
		public List<string> invitations;
	}
	
	/// <summary>
	/// Already invited rows lose the invite button for good; rowNumber is shown as "rowNumber.".
	/// </summary>
	public void Init(string name, bool isIvited, int rowNumber)
	{
		price.SetPrice(CD.player.friends.inviteReward.gold, CD.player.friends.inviteReward.crystals);
		SetName (name);
		number.Text = rowNumber + ".";
		if (isIvited) {
						DestroyImmediate (inviteButton);
				}

	}

	// Use this for initialization
	public override void Start()
	{
		base.Start();
	}

	private IEnumerator SetPhoto(string url)
	{
		// Without a photo sprite the coroutine ends at once.
		if (photo == null)
		{
			yield break;
		}

		yield return StartCoroutine(Utils.UpdateSprite(photo, url));
		photo.transform.localScale *= 50 / photo.xy_width;
	}

	public void SetName(string name)
	{
		this.name.Text = name;
	}

	private void OnInvite()
	{

	}

	private void doInvite()
	{

	}

	private void OnInviteEditor()
	{

	}

	private void OnInvitationComplete()
	{
		if (inviteButton != null)
		{
			Destroy(inviteButton);
			// Clearing the reference makes later calls skip the destroy.
			inviteButton = null;
		}
	}

	private void OnAction()
	{
		Debug.Log("TODO on action if need");
	}
}
