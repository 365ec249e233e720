/*
 * Friend search dialog. OnSearchFriends posts the text field's pattern as JSON to the find-friends
 * URL. On success it rebuilds the scroll list with one cell per result and locks the search button
 * for five seconds. Each cell gets this object as its handler, so a cell's OnSendRequest event
 * arrives at OnSendRequest here. That method posts an invite, then removes the cell's add button
 * when the reply allows invitations or shows an error message otherwise.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ControlDialogAddFriends : ControlDialog
{
	public UIScrollList scroll;
	public ControlDialogAddFriendCell cellPrefab;
	public TextField textField;
	public UIButtonCustom searchButton;
	private float banButtonTime = 0;
	public GameObject searchLabel;
	public SpriteLabel timer;
	public SpriteLabel noResults;
	/// <summary>
	/// Body of the invite request; OnSendRequest sends mid empty and inviteType 0.
	/// </summary>
	public class InviteFriendInfo
	{
		public string displayName;
		public string mid;
		public string memberNo;
		public int inviteType;

		public InviteFriendInfo(string displayName, string mid, string memberNo, int inviteType)
		{
			this.displayName = displayName;
			this.mid = mid;
			this.memberNo = memberNo;
			this.inviteType = inviteType;
		}
	}

	public class InviteResponse
	{
		public Lobby.Reward result;
		public Model.PlayerProfile playerProfile;
		public List<string> invitations;
		public bool canInvite;
	}

	public class FriendsFindRequest
	{
		public string pattern;
		public int page;
	}

	public class FriendsFindEntry
	{
		public string name;
		public long memberNo;
		public int level;
		public string career;
		public int league;
		public int face;
		public int hair;
		public bool isOnline;
		public bool canInvite;
	}

	public class FriendsFindResponse
	{
		public List<FriendsFindEntry> results;
	}

	void Start()
	{
		searchLabel.SetActive(true);
		textField.hint = Locale.T("friends_search");
	}

	void OnSearchFriends()
	{
		// Empty text only clears the current results; no request is sent.
		if (String.IsNullOrEmpty(textField.Text))
		{
			ClearScrollList();
			return;
		}
			
		FriendsFindRequest requestData = new FriendsFindRequest();
		requestData.pattern = textField.Text;
		ServerQuery.SuccessAction<FriendsFindResponse> successAction = delegate(FriendsFindResponse response, ControlDialogAsync async)
		{
			ViewSearchResults(response.results);
			StartCoroutine(BanButtonForTime(5));
		};
		
		string uri = ServerGameSettings.getFindFriendsUrl();
		StartCoroutine(CD.serverQuery.GetResponse<FriendsFindResponse>(uri, successAction, MiniJSON.JsonEncode(requestData)));
	}

	/// <summary>
	/// Greys and disables the search button, then counts down once per second. With time 5 the
	/// timer shows 5, 4, 3, 2 and 1 seconds before the label, the colour and the normal state
	/// return. It starts only from a successful search reply.
	/// </summary>
	private IEnumerator BanButtonForTime(int time)
	{
		Utils.SetMaterialColor(searchButton.gameObject, Color.grey);
		searchButton.SetControlState(UIButton.CONTROL_STATE.DISABLED);
		int timerTime = 0;
		searchLabel.SetActive(false);
		while (timerTime < time)
		{
			timer.Text = (time - timerTime) + " " + Locale.T("seconds_as_s");
			timerTime ++;
			yield return new WaitForSeconds(1); 
		}
		searchLabel.SetActive(true);
		timer.Text = string.Empty;
		Utils.SetMaterialColor(searchButton.gameObject, Color.white);
		searchButton.SetControlState(UIButton.CONTROL_STATE.NORMAL);
		

	}

	void OnBack()
	{
		CD.OnCloseCurrentScene();
	}

	/// <summary>
	/// Old cells are removed first. An empty list shows the localized no-results message and a
	/// non-empty one clears it.
	/// </summary>
	void ViewSearchResults(List<FriendsFindEntry> friendsList)
	{
		ClearScrollList();
		if (friendsList.Count == 0)
		{
			noResults.Text = Locale.T("friends_nobody");
		}
		else
		{
			noResults.Text = string.Empty;
		}
		
		foreach (FriendsFindEntry friend in friendsList)
		{
			AddCell(friend);
		}
	}

	void AddCell(FriendsFindEntry friend)
	{
		var control = Instantiate(cellPrefab) as ControlDialogAddFriendCell; 
		control.handler = this.gameObject;
		control.Init(friend);
		
		scroll.AddItem(control.gameObject);
	}

	/// <summary>
	/// Besides clearing the list, destroys every child under the scroll's first child transform, so
	/// the scroll must have at least one child.
	/// </summary>
	void ClearScrollList()
	{
		scroll.ClearList();
		scroll.transform.GetChild(0).DestroyAllChildren();
	}

	void OnSendRequest(Control ctrl)
	{
		// ctrl is the cell that raised the event, and its friend entry supplies the name and
		// member number that are sent.
		ControlDialogAddFriendCell cell = ctrl as ControlDialogAddFriendCell;

		ServerQuery.SuccessAction<InviteResponse> successAction = delegate(InviteResponse response, ControlDialogAsync async)
		{

			if (!response.canInvite)
			{
				DialogMessageBox.ShowMessage(Locale.T("invitation_friend_error"));
				
			}
			else
			{
				
				cell.DestroyAddButton();
			}
			
		};
		
		string uri = ServerGameSettings.getInviteFriendUrl();
		
		InviteFriendInfo sendData = new InviteFriendInfo(cell.friend.name, string.Empty, cell.friend.memberNo.ToString(), 0);

			StartCoroutine(CD.serverQuery.GetResponse<InviteResponse>(uri, successAction, MiniJSON.JsonEncode(sendData)));

		Debug.LogError(ctrl.data);
	}
}
