/*
 * Shows one of two friend notifications, an incoming invitation or a confirmed addition. Both
 * initializers store the sender's member number and show their knight head and a localized line
 * with their name. In a battle scene they destroy the notification at once instead of animating
 * it. The invitation path also passes the sent profile to CD.OnUpdatePlayer, the addition path
 * reloads the friends list, and dialogType decides which friends tab the action opens.
 */
using System;
using UnityEngine;

using Model;

public class DialogFriendsInvitationNotification : DialogIngameNotification {
	
	public Sprite photo;
	
	long friendMemberNo;
	
	DialogType dialogType = DialogType.Invitation;
	
	public KnightHead knightHead;

	/// <summary>
	/// Data about the other player, read by both initializers.
	/// </summary>
	public class InviteInfo {
		public string name;
		public int face;
		public long memberNo;
		public PlayerProfile playerProfile;
	}

	void Start() {
	}

	void CreateHead(int face)
	{
		UnityEngine.Object headPrefab = Resources.Load("Models/Knights/faces/KnightHead", typeof(GameObject));
		var headObject = Instantiate(headPrefab) as GameObject;		        

        knightHead = headObject.GetComponent<KnightHead>();
        knightHead.PutHelm(false);						
        
        knightHead.SetFace((KnightHead.FaceType)face, true);		                    

        Utils.ChangeLayersRecursively(knightHead.transform, "Gui");
        
		Utils.SetParent(knightHead.transform, photo.transform);		
		knightHead.transform.localScale = new Vector3(1.2f, 1.2f, 1);
	}

	public void InitInvitation(string msg, IngameNotification.Action notificationAction, InviteInfo inviteInfo) {
		action = notificationAction;
		this.friendMemberNo = inviteInfo.memberNo;

        CreateHead(inviteInfo.face);
		
        label.Text = Locale.T("notification_invite", inviteInfo.name);
        
        dialogType = DialogType.Invitation;
        
        if(CD.HasBattleScene())
		{
			DestroyNotification();
		} else {
			Animate();
		}		
        // Runs even when the notification was just destroyed because a battle scene is active.
        CD.OnUpdatePlayer(inviteInfo.playerProfile);
	}

	public void InitAddition(string msg, IngameNotification.Action notificationAction, InviteInfo inviteInfo) {
		action = notificationAction;
		this.friendMemberNo = inviteInfo.memberNo;

        CreateHead(inviteInfo.face);

        label.Text = Locale.T("notification_added", inviteInfo.name);
        
        dialogType = DialogType.Addition;
        
        if(CD.HasBattleScene())
		{
			DestroyNotification();
		} else {
			Animate();
		}
		
        // The friends list is reloaded whether or not the notification is shown.
        CD.friendsRequestHelper.LoadFriends();
	}
			
	protected override void OnNotificationAction()
	{		
		// If the friends detail dialog is already open, it switches straight to its requests or
		// list view. Otherwise tab index 2 for invitations or 0 for additions is saved before
		// CD.OnFriends is called.
		switch(dialogType) {			
			case DialogType.Invitation: 
		        var dialog = FindObjectOfType(typeof(ControlDialogFriendsDetail)) as ControlDialogFriendsDetail;
		        if (dialog != null) {
		            (dialog).OnFriendsRequests();
		        } else {
		            ControlDialogFriendsDetail.SaveTab(2);
		        }
		        CD.OnFriends();
			break;			
			case DialogType.Addition: 
		        var dialog2 = FindObjectOfType(typeof(ControlDialogFriendsDetail)) as ControlDialogFriendsDetail;
		        if (dialog2 != null) {
		            (dialog2).OnFriendsList();
		        } else {
		            ControlDialogFriendsDetail.SaveTab(0);
		        }
		        CD.OnFriends();
			break;			
		}
	}
			
	/// <summary>
	/// Values are explicit at 0 and 1, and the field starts as Invitation.
	/// </summary>
	private enum DialogType {
		Invitation = 0,
		Addition = 1
	}
}
