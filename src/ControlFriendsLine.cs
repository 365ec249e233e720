/*
 * Fills one row of a friends list, either from a FriendInfo or from a name alone, setting labels,
 * a knight head model, country, class and league icons, and the online or offline bar. Hidden
 * parts are pushed far back on z with moveBackPos instead of being deactivated. When the friend
 * has remaining time, Clock refreshes a countdown every 10 seconds until endTime, then restores
 * the energy icon and removes the timer bar; OnEnable restarts the countdown if it is still
 * running. Button messages either request the friend's profile from the server, guarded by a
 * static flag, or raise an event to the parent.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ControlFriendsLine : Control
{
	public ISpriteLabel knightName;
	public SpriteLabel rating;
	public SpriteLabel wins;
	public SpriteLabel loses;
	public SpriteLabel level;
	public SpriteLabel remainTime;
	public GameObject remainTimeBar;
	public Sprite flag;
	public Sprite klass;
	public Sprite league;
	public SpriteLabel rank;
	public GameObject[] leagueIcons;
	public UIButton actionButton;
	public GameObject otherBar;
	public GameObject onlineBar;
	public GameObject offlineBar;
	public GameObject energyBar;
	public TutorialTarget tutorTargetOnline;
	public TutorialTarget tutorTargetOffline;

    public Sprite photo;
	public GameObject noAvatar;

	public FriendInfo friend;

	public ControlDialogFriendMessage friendMessagePrefab;
	public ControlDialogFriendProfile friendProfilePrefab;
	public Price price;


	[HideInInspector]
	public bool useTurtorial = false;

	/// <summary>
	/// Visible local position of the energy icon, recorded only while its z is above half of
	/// moveBackPos.z. A z of 0 is above -49999999.5 and is recorded; the pushed-back -99999999 is
	/// not.
	/// </summary>
	private Vector3 iconStaminaPos;
	
	private KnightHead knightHead;
	/// <summary>
	/// Replaced with the friend's color tag in Init and put in front of each coloured label.
	/// </summary>
	private string color = "[#000000]";
	
	/// <summary>
	/// Local time when the friend's remaining time runs out; it keeps its default minimum value
	/// until set, so OnEnable starts no clock before then.
	/// </summary>
	private DateTime endTime;
	/// <summary>
	/// Only z is used, as the offset that puts an element out of view.
	/// </summary>
	private Vector3 moveBackPos = new Vector3(0, 0, -99999999);
	
	/// <summary>
	/// Name-only row: friend is cleared and a zero remaining time removes the timer bar.
	/// </summary>
	public void Init(string name)
	{
		if (name != null)
			SetName (name);
		if (energyBar != null && energyBar.transform.localPosition.z > moveBackPos.z / 2)
			iconStaminaPos = energyBar.transform.localPosition;
		friend = null;
		price.SetPrice (CD.player.friends.inviteReward);
		SetRemainTime (0);
	}

	/// <summary>
	/// Static, so only one profile request can be in flight across all friend rows at once; cleared
	/// when the request finishes.
	/// </summary>
	private static bool inAction = false;


	public void Init(FriendInfo info)
	{
		if(info == null) return;
		friend = info;

		// The color string is wrapped as "[#" + color + "]" to make the same tag form as the
		// default.
		color = "[#" + info.color + "]";
		level.Text = color + info.level.ToString("N0");
		knightName.Text = info.name.Replace("\n", " ");
		if(wins != null)
			wins.Text = color + Locale.T("friends_wins_count", info.wins);
		if(loses != null)
			loses.Text = color + Locale.T("friends_loses_count", info.loses);
		if(rating != null)
				rating.Text = color + info.rating.ToString("N0");
		// Position 0 is shown as an empty rank.
		if (info.position == 0)
						SetRank(string.Empty);
				else
						SetRank (info.position.ToString ());

		// The head needs friend.face, which is why friend is assigned first.
		CreateHead (photo.transform);
		SetCountry(info.country);
		SetClass (info.career);
		SetLeague (info.league);

		if (energyBar != null && energyBar.transform.localPosition.z > moveBackPos.z / 2)
			iconStaminaPos = energyBar.transform.localPosition;

		// Online friends lose the timer bar and get a green online bar, (166, 221, 91) over 255.
		if(info.isOnlineHSP()) {
			SetRemainTime(0);
			SetOnline(true);

			if(onlineBar != null)
				Utils.SetMaterialColor(onlineBar, new Color(166.0f/255.0f, 221.0f/255.0f, 91.0f/255.0f));
		} else {
			SetRemainTime(info.remainTime);
			SetOnline(false);
		}
	}

	private void SetOnline(bool online) {
		if(onlineBar != null)
			MoveByZ(onlineBar.transform, online);
		if(offlineBar != null)
			MoveByZ(offlineBar.transform, !online);
	}

	/// <summary>
	/// x and y are kept; z becomes 0 to show the element or -99999999 to hide it.
	/// </summary>
	private void MoveByZ(Transform t, bool visible) {
		t.localPosition = new Vector3(t.localPosition.x, t.localPosition.y, (visible ? 0 : moveBackPos.z));
	}

	/// <summary>
	/// Does nothing while friend is null, since Init ignores null.
	/// </summary>
	public void Reinit()
	{
		Init (friend);
	}

	/// <summary>
	/// When the tutorial is off, both targets are destroyed for good, not hidden.
	/// </summary>
	public void UpdateTutorialTargets() {
		if(!useTurtorial) {
			if(tutorTargetOnline != null)
				DestroyImmediate(tutorTargetOnline.gameObject);

			if(tutorTargetOffline != null)
				DestroyImmediate(tutorTargetOffline.gameObject);
		}
	}

	// Use this for initialization
	public override void Start()
	{
		base.Start();
	}

	private IEnumerator SetPhoto(string url)
	{
        if (photo == null || url == string.Empty)
		{
			yield break;
		}

		yield return StartCoroutine(Utils.UpdateSprite(photo, url));
        // The scale is multiplied by 50 divided by the sprite's xy_width.
        photo.transform.localScale *= 50 / photo.xy_width;
	}

	/// <summary>
	/// Loads and instantiates a new head on each call, puts it on the Gui layer under the given
	/// parent, and removes the no-avatar placeholder.
	/// </summary>
	private void CreateHead(Transform parentTransform)
	{
		var knightHeadPrefab = Resources.Load("Models/Knights/faces/KnightHead", typeof(GameObject));
		var headObject = Instantiate (knightHeadPrefab) as GameObject;
		knightHead = headObject.GetComponent<KnightHead> ();
			knightHead.PutHelm(false);
		knightHead.SetFace ((KnightHead.FaceType) friend.face, true);
		Utils.ChangeLayersRecursively(knightHead.transform, "Gui");
		Utils.SetParent(knightHead.transform, parentTransform);
		knightHead.transform.localScale = new Vector3 (1.2f, 1.2f, 1.0f);
		if(knightHead != null && noAvatar != null)
			DestroyImmediate(noAvatar);
	}

	public void SetName(string name)
	{
		knightName.Text = name.Replace("\n", " ");
	}

	public void SetRank(string rank)
	{
		this.rank.Text = color + rank;
	}

	/// <summary>
	/// Empty or null class names leave the icon unchanged; the name is lowercased to form the
	/// resource path. Reads friend, so it needs a row set from a FriendInfo.
	/// </summary>
	public void SetClass(string klass)
	{
		if(!string.IsNullOrEmpty(klass))
            klass = klass.ToLower();
		else return;

		string prefix = "Textures/Icons/Classes/";
		SetSprite(this.klass, klass, prefix);
		if(friend.isOnlineHSP()) {
			Utils.SetMaterialColor(this.klass.gameObject, new Color(0.63f, 0.3f, 0));
		}
	}
	/// <summary>
	/// leagueNumber counts from 1: league 3 keeps leagueIcons[2] and destroys the rest, and a
	/// number outside the array destroys them all.
	/// </summary>
	public void SetLeague(int leagueNumber)
	{
		if (league != null) {
			string prefix = "Textures/Icons/Leagues/";
			string resourceName = "league_" + leagueNumber;
			SetSprite (league, resourceName, prefix); 
		}
		for (int i = 0; i < this.leagueIcons.Length; i++) {
			if(i != leagueNumber - 1 && leagueIcons[i] != null)
				DestroyImmediate(leagueIcons[i]);
		}
		


	}

	/// <summary>
	/// remainTime is in milliseconds: multiplied by 10000 it becomes ticks, so 90000 gives 90
	/// seconds. Zero destroys the timer bar for good. StopAllCoroutines stops every coroutine on
	/// this component, not only a previous clock.
	/// </summary>
	private void SetRemainTime(long remainTime)
	{

        if(remainTime == 0)
		{
				if (energyBar != null)
					energyBar.transform.localPosition = iconStaminaPos;
			DestroyImmediate(remainTimeBar);
        }
        else
        {
				if (energyBar != null)
					energyBar.transform.localPosition = iconStaminaPos + moveBackPos;
            var remaining = new TimeSpan(remainTime * 10000L);
            endTime = DateTime.Now + remaining;

            StopAllCoroutines();
            StartCoroutine(Clock());                    
        }
	}
    private void OnEnable()
    {
        if (endTime > DateTime.Now)
        {
            StopAllCoroutines();
            StartCoroutine(Clock());
        }
    }
	
	private IEnumerator Clock()
	{
		while(endTime > DateTime.Now)
		{
			ClockUpdateView();
            yield return new WaitForSeconds(10.0f);		
		}
		if(energyBar != null) {
            if (energyBar.transform.position.z != iconStaminaPos.z)
				energyBar.transform.localPosition = iconStaminaPos;
		}
		if(remainTimeBar != null)
			DestroyImmediate(remainTimeBar);
	}
	
	/// <summary>
	/// With 2 hours and 5 minutes the text is "2", the hours word, "05" and the minutes word; with
	/// 0 hours only "5" and the minutes word. Only the Hours field is used, so whole days are not
	/// shown.
	/// </summary>
	private void ClockUpdateView()
	{
        if (remainTime == null) return;
        var timeLeft = endTime - DateTime.Now;
        

        string hours = Locale.T("hours_as_h");
        string min = Locale.T("minutes_as_m");

        remainTime.Text = string.Format("{0:0}{2}{1:00}{3}", timeLeft.Hours, timeLeft.Minutes, hours, min);
        if (timeLeft.Hours == 0)
        {
            remainTime.Text = string.Format("{1:0}{3}", timeLeft.Hours, timeLeft.Minutes,  hours, min);
        }

    }
	
	private void SetCountry(string country)
	{
		if(!string.IsNullOrEmpty(country) && flag != null)
            country = country.ToLower();
		else return;

		string prefix = "Textures/flags_icons/";
		SetSprite(flag, country, prefix);
	}
	
	/// <summary>
	/// A missing texture leaves the sprite unchanged; the material is copied so the shared material
	/// of other rows is not changed.
	/// </summary>
	private void SetSprite(Sprite sprite, string resourceName, string prefix)
	{
		var tex = (Texture2D)Resources.Load(prefix+resourceName);
		if(tex == null) return;
		sprite.material = (Material) Instantiate(sprite.material);
		sprite.material.mainTexture = tex;
		sprite.LateUpdate();
	}

	private void OnInspect()
	{
	}
	
	private void OnAction()
	{
		// inAction is static, so while any row's profile request is in flight, clicks on every row
		// are ignored.
		if (!inAction)
		{
			inAction = true;
			OnHeart();
		}
	}

	private void OnHeart()
	{
		// Builds the profile dialog under the CD root and fills it from the reply.
		ServerQuery.SuccessAction<ControlDialogFriendProfile.Info> action = delegate(ControlDialogFriendProfile.Info response, ControlDialogAsync async)
		{
			var dialog = MonoBeahaviourExtension.Instantiate (friendProfilePrefab);
			dialog.transform.parent = CD.Get.gameObject.transform;
			dialog.Init (response);
			inAction = false;
		};

		string url = ServerGameSettings.getFriendInfoUrl(friend.memberNo.ToString());
		StartCoroutine (RequestProfile (url, action));
	}

	private IEnumerator RequestProfile(string url, ServerQuery.SuccessAction<ControlDialogFriendProfile.Info> action)
	{
		// The flag is cleared once the request coroutine ends, even when no reply reached the
		// callback.
		yield return StartCoroutine (CD.serverQuery.GetResponse (url, action, string.Empty, true));
		inAction = false;
	}

	private void OnInvite()
	{
		RaiseEvent(this, "OnInvite");
	}
	private void OnSyncFight()
	{
		RaiseEvent(this, "OnSyncFight");
	}
	
	private void OnNonSyncFight()
	{
		// Blocked with a message while the friend's remaining time has not run out yet.
		if(friend != null && friend.remainTime > 0 && endTime > DateTime.Now) {
			DialogMessageBox.ShowMessage(Locale.T("friends_not_ready_to_battle"));
			return;
		}
		RaiseEvent(this, "OnNonSyncFight");
	}
}
