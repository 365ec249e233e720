/*
 * Shows one player found by a friend search. Init or InitSmall copies the entry's name and level
 * into labels, shows the league, removes the add button when the entry cannot be invited, builds a
 * knight head under the photo and stores the member number in data. The button handlers either
 * raise OnSendRequest or OnAcceptInvitation to the owning handler, or request the friend's profile
 * from the server and open a profile dialog with the reply. Init must run before any handler that
 * reads friend.
 */
using System;
using UnityEngine;

public class ControlDialogAddFriendCell : Control
{
	public ISpriteLabel name;
	public Sprite photo;
	public UIButtonCustom addButton;
	public SpriteText levelLabel;
	public GameObject[] leagueIcons;
	public ControlDialogAddFriends.FriendsFindEntry friend;
	public ControlDialogFriendProfile friendProfilePrefab;
	public GameObject noAvatar;

	public Sprite league;

	KnightHead knightHead;

	/// <summary>
	/// Loads the head prefab from Resources and sets the face from friend.face with the helm off.
	/// It then moves the head to the Gui layer under parentTransform and scales it by 1.2 on x and
	/// y. Once the head exists, the noAvatar placeholder is destroyed.
	/// </summary>
	private void CreateHead(Transform parentTransform)
	{
		UnityEngine.Object knightHeadObj = Resources.Load("Models/Knights/faces/KnightHead", typeof(GameObject));

		GameObject knightHeadGameObject = UnityEngine.Object.Instantiate(knightHeadObj) as GameObject;
		knightHead = knightHeadGameObject.GetComponent<KnightHead>();
		knightHead.PutHelm(false);
		knightHead.SetFace((KnightHead.FaceType) friend.face, true);

		Utils.ChangeLayersRecursively(knightHead.transform, "Gui");
		Utils.SetParent(knightHead.transform, parentTransform);

		knightHead.transform.localScale = new Vector3(1.2f, 1.2f, 1.0f);

		if (knightHead != null && noAvatar != null)
		{
			DestroyImmediate(noAvatar);
		}
	}

	/// <summary>
	/// Full-size variant, which shows the league by keeping one of the leagueIcons. InitSmall
	/// differs only in loading a league texture into a single sprite.
	/// </summary>
	public void Init(ControlDialogAddFriends.FriendsFindEntry friend)
	{
		this.friend = friend;

		name.Text = friend.name;
		levelLabel.Text = friend.level.ToString();
		SetLeague(friend.league);

		if (!friend.canInvite && addButton != null)
			DestroyImmediate(addButton.gameObject);

		CreateHead(photo.transform);
		data = friend.memberNo.ToString();
	}

	/// <summary>
	/// Keeps only leagueIcons[leagueNumber - 1] and destroys the rest, so league 2 keeps index 1. A
	/// league of 0, or one past the array end, destroys every icon. Destroyed icons are gone, so a
	/// later call cannot bring one back.
	/// </summary>
	public void SetLeague(int leagueNumber)
	{
		
		for (int i = 0; i < leagueIcons.Length; i++)
		{
			if (i!= leagueNumber - 1)
				if (leagueIcons[i] != null)
					DestroyImmediate(leagueIcons[i]);
		}
		
	}

	public void InitSmall(ControlDialogAddFriends.FriendsFindEntry friend)
	{
		this.friend = friend;
		
		name.Text = friend.name;
		levelLabel.Text = friend.level.ToString();
		SetLeagueSmall(friend.league);
		
		if (!friend.canInvite && addButton != null)
			DestroyImmediate(addButton.gameObject);
		
		CreateHead(photo.transform);
		data = friend.memberNo.ToString();
	}

	void ChangeButtonState(bool enabled)
	{
		if (addButton == null)
		{
			return;
		}
		
		
		UIButton.CONTROL_STATE state = enabled ? UIButton.CONTROL_STATE.NORMAL : UIButton.CONTROL_STATE.DISABLED;
		addButton.defaultControlState = state;
		addButton.SetControlState(state);
	}

	public void DestroyAddButton()
	{
		if (addButton != null)
		{
			DestroyImmediate(addButton.gameObject);
		}
	}

	void OnSendRequest()
	{
		RaiseEvent(this, "OnSendRequest");
	}

	void OnAcceptInvitation()
	{
		RaiseEvent(this, "OnAcceptInvitation");
	}

	/// <summary>
	/// Fetches both players' stats for friend.memberNo. Only the success callback instantiates the
	/// profile prefab under the CD object and fills it from the reply.
	/// </summary>
	void OnFriendProfile()
	{
		ServerQuery.SuccessAction<ControlDialogFriendProfile.Info> successAction = delegate(ControlDialogFriendProfile.Info response, ControlDialogAsync async)
		{
			ControlDialogFriendProfile dialog = MonoBeahaviourExtension.Instantiate<ControlDialogFriendProfile>(friendProfilePrefab);
			dialog.transform.parent = CD.Get.gameObject.transform;
			dialog.Init(response);
		};
		
		string uri = ServerGameSettings.getFriendInfoUrl(friend.memberNo.ToString());

		StartCoroutine(CD.serverQuery.GetResponse<ControlDialogFriendProfile.Info>(uri, successAction, string.Empty));
	}



	/// <summary>
	/// Builds a resource path such as Textures/Icons/Leagues/league_3 for league 3. Nothing happens
	/// when no league sprite is assigned.
	/// </summary>
	public void SetLeagueSmall(int leagueNumber)
	{
		if (league != null)
		{
			string prefix = "Textures/Icons/Leagues/";
			string sprite = "league_" + leagueNumber;
			SetSprite(league, sprite, prefix);
		}
	}

	void SetSprite(Sprite sprite, string res, string prefix)
	{
		Texture2D texture 	= Resources.Load(prefix + res) as Texture2D;
				
		if (texture == null)
			return;

		 // The material is cloned before the texture is set, so other objects sharing the original
		 // material keep their texture. A missing texture leaves the sprite as it was.
		 Material material 	= Instantiate(sprite.material) as Material;
		
		sprite.material = material;
		sprite.material.mainTexture = texture;
		sprite.LateUpdate();
	}
}
