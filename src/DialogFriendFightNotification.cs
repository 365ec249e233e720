/*
 * Shows an incoming friend fight invitation. Init works out which member is the other player. If
 * the friend is in the player's friend list, it shows their name and knight head; otherwise it
 * shows the no-avatar placeholder. The notification is skipped entirely during a battle scene, and
 * acting on it asks the server game to sync a fight with that member.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

using Model;

public class DialogFriendFightNotification : DialogIngameNotification {
	
	public Sprite photo;

    public GameObject noAvatar;
	
	long friendMemberNo;
	
	
	ControlDialogServerGameRoot.MatchMaker match;

	public KnightHead knightHead;

	/// <summary>
	/// Builds the knight head from the shared prefab without a helmet, moves it to the Gui layer
	/// and parents it under photo at 1.2 scale.
	/// </summary>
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

	void Start() {
        noAvatar.SetActive(false);
    }

	public void Init(string msg, string imageUrl, IngameNotification.Action notificationAction, ControlDialogServerGameRoot.MatchMaker matchInfo) {
		action = notificationAction;
        // Picks whichever side of the match is not the local member: memberNo 5 with playerId 5
        // and friendId 9 gives 9.
        this.friendMemberNo = (CD.core.memberNo == matchInfo.playerId) ? matchInfo.friendId : matchInfo.playerId;
        
        match = matchInfo;

        FriendInfo friend = CD.player.friends.friends.Find(f => f.memberNo == match.playerId);
        if (friend != null) {
            label.Text = friend.name + ": " + Locale.T("friendsFightInvitation");            
            CreateHead(friend.face);
            noAvatar.SetActive(false);
        } else {
            noAvatar.SetActive(true);
            label.Text = Locale.T("friendsFightInvitation");            
        }
        
        // In a battle scene the notification is destroyed right after being filled instead of
        // being animated in.
        if(CD.HasBattleScene()) {
			DestroyNotification();
		} else {
			Animate();
		}
	}
			
	protected override void OnAction(IngameNotification.Action action)
	{
		// Passes the other member's number and false to OnSyncFriendBattle.
		CD.serverGame.OnSyncFriendBattle(friendMemberNo, false);
	}
		
	IEnumerator LoadImageRoutine(string url)
	{
		if(url != string.Empty)	{
			yield return StartCoroutine( Utils.UpdateSprite(photo, url) );
			photo.transform.localScale *= 50.0f/photo.xy_width;
		}
	}
}
