/*
 * Shows the result screen after a server battle. Init drives it: it colours the windows and plays
 * music for a win or a loss, shows a hint after a loss, and shows the rating change. It also
 * starts the XP and gold count-up, may show the rematch panel, and puts both knights' heads on the
 * screen. Rematch events from Match.Instance.RematchState update the rematch label. The handlers
 * are added in Awake and removed in OnDisable. Each timed effect runs as its own coroutine, so all
 * of them run alongside Init's setup.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ControlDialogPrizeGameServer : ControlDialog
{
	public SpriteLabel rating;
	public SpriteLabel delta;
	public UIButtonCustom up;
	public UIButtonCustom down;
	public GameObject[] colorWindow;
	public GameObject rematchMover;
	public GameObject rematchButton;
    public SpriteLabel rematchLabel;
	public ControlFlagMover flagMover;	
	public KnightHead knightHead;
	private KnightHead head;
    public Sprite buttonOpponentFace;
    public Sprite buttonPlayerFace;
	public GameObject shareButton;
	public Price prizeForSharing;
	public GameObject armoryButton;
	

	protected Model.TournamentResultsServerGame results;
	protected bool won;
	private int currentAchievement;
	
	private Model.TournamentResultsServerGame currentResult;
	protected Vector3 initialPosition;
	
	public SpriteText hint;
	public GameObject hintPanel;
	
	// PRIZE & XP
	public Price prize;
	private float appearTimeRematchMover = 1f;
	
	public UISlider sliderXp;
	public SpriteText xpText;
	public GameObject prizeLayer;
	public SpriteText level;
	public LayoutGrid prizeField;
	public SpriteText caption;
	public SpriteText rewardsInfo;
	public AudioClip coinsSound;
	public AudioClip loseMusic;
    public AudioClip winMusic;
	public AudioClip titleSound1;
	public AudioClip titleSound2;
	public AudioClip titleSound1Girl;
	public AudioClip titleSound2Girl;
	public AudioClip rematchSound1;
	public AudioClip rematchSound2;
    public GameObject noAvatarPlayer;
    public GameObject noAvatarRival;
	private int goldBonus;
	private int crystalBonus;
    public GameObject online;
	public GameObject[] leagueIcons;
    public GameObject friendBattleIcon; 

	ControlDialogWaitingForServer.HideWaitingHandler waitngHandler = null;
	
	public override void Awake()
	{
        base.Awake();
        // These handlers are removed again in OnDisable.
        Match.Instance.RematchState.OnOpponentLeavesGame += OnOpponentLeavesGame;
		Match.Instance.RematchState.OnDeclined += OnRematchDeclined;
        Match.Instance.RematchState.OnInvitation += OnRematchInviation;
	}
	
	public void Init(Model.TournamentResultsServerGame results)
	{	
		this.results = results;
		// won chooses the window colour, the armory button, the hint panel, the music, the
		// captions and the star count.
		won = results.IsLeftKnightWin();
		
		foreach (GameObject window in colorWindow)
		{
			// A win gives a blue tint (0, 86, 255 out of 255), and a loss gives red.
			window.renderer.material.color = won ? new Color(0, 86/255.0f, 255/255.0f) : Color.red;
		}
		if (armoryButton != null)
		{
			armoryButton.SetActiveRecursively(!won);
		}
		
		StartCoroutine(PlayMusic(won));
		hintPanel.SetActiveRecursively(!won);
		if (!won && hint != null) 
        {
			HintForLoser();
		}

		// The ability advice is only considered after a win in which abilities were used.
		if (won && results.isAbilitiesUsed())
			ShowAbilityAdvise();
		
		ShowPrize();
		
		currentResult = results;
		
		// ShowPrize runs first and sets prize's price, which this check reads. The grid uses two
		// columns, or one with no offset when no crystals are awarded.
		prizeField.columnCount = 2;
		if (prize.price.crystals == 0)
		{
			prizeField.columnCount--;
			prizeField.offset = new Vector3(0, 0, 0);
		}
		
		prizeField.Refresh();
        
        online.SetActiveRecursively(Match.Instance.isSyncBattle);
		
		StartCoroutine(flagMover.ShowFlags(results));

		caption.Text = won ? Locale.T("prize__victory") : Locale.T("prize__defeat");
		rewardsInfo.Text = won ? Locale.T("prize_victory_info") : Locale.T("prize_defeat_info");
		if (shareButton != null)
		{
			shareButton.SetActiveRecursively(false);
		}
		
		// Together the two labels read like "1520(+12)". A negative delta keeps its own minus
		// sign, giving "-8)". A zero delta shows "+0)" with the up arrow.
		rating.Text = results.GetRating().ToString() + "(";
		delta.Text = (results.GetRatingDelta() < 0 ? string.Empty : "+") + results.GetRatingDelta().ToString() + ")";
		
		up.gameObject.active = results.GetRatingDelta() >= 0;
		down.gameObject.active = results.GetRatingDelta() < 0;

		// The rating is hidden when a brag is present or when the rating is zero.
		if (results.GetBrag() != null || results.GetRating() == 0)
		{
			rating.gameObject.SetActiveRecursively(false);
		}
							
		// The rematch panel can only appear in sync battles; ShowRematchMover also checks stamina.
		StartCoroutine(ShowRematchMover(Match.Instance.isSyncBattle));

		prizeField.Refresh();

        noAvatarRival.SetActive(false);
        noAvatarPlayer.SetActive(false);

        // The enemy's head goes under the opponent face sprite and the player's head under the
        // player face sprite.
        SetHead(Match.Instance.enemyKnight, buttonOpponentFace.gameObject.transform);
        SetHead(CD.player.knight.GetKnight(), buttonPlayerFace.gameObject.transform);
	}

	/// <summary>
	/// Checks the player's abilities in slots below maxAbilities. If none has a non-zero amount, a
	/// magic-shop notification is queued. Abilities in higher slots are not counted.
	/// </summary>
	private void ShowAbilityAdvise()
	{
        bool noLeftAbilities = true;
        foreach (Model.Abilities.Ability ability in CD.player.abilities)
        {
            if (ability.position < CD.player.knight.maxAbilities && ability.amount != 0)
            {
                noLeftAbilities = false;
                break;
            }
        }

        if (noLeftAbilities)
        {
            IngameNotification notification = new IngameNotification(Locale.T("ability_ends_advise"), string.Empty, IngameNotification.Type.EMPTY_MAGIC, string.Empty, IngameNotification.Action.MagicShop);
            IngameNotifications.Instance.AddToQueue(notification);
        }
	}

	public IEnumerator ShowRematchMover(bool show)
	{
		// Stops at once when disconnected. Otherwise it waits 1.01 s, then needs both show and
		// unexpired PvP stamina.
		if (Match.Instance.IsDisconected)
			yield break;
		yield return new WaitForSeconds(1.01f);
		if (show && !CD.player.staminaPvp.isExpired())
		{
            AudioClip rematchSnd = UnityEngine.Random.value < 0.5f ? rematchSound1 : rematchSound2;
            if (rematchSnd != null) Music.Instance.Play(rematchSnd, false);
            // Sets z to -5 first, then slides the panel to local y 170 over 1.5 s while a
            // 25-degree z punch rotation runs for 15 s.
            rematchMover.transform.localPosition = new Vector3(rematchMover.transform.localPosition.x, rematchMover.transform.localPosition.y, -5);
            iTween.MoveTo(rematchMover, iTween.Hash("y", 170, "time", 1.5f, "islocal", true));
			iTween.PunchRotation(rematchMover, iTween.Hash("z", 25, "time", 15, "loopType", iTween.LoopType.none));
		}
	}

	
	/// <summary>
	/// Does nothing for a null sprite or an empty url. After loading, the sprite's scale is
	/// multiplied by 50 / xy_width.
	/// </summary>
	IEnumerator SetPhoto(string url, Sprite photo)
	{
		if (photo == null || url == string.Empty)
		{
			yield break;
		}
		yield return StartCoroutine(Utils.UpdateSprite(photo, url));
		photo.transform.localScale *= 50 / photo.xy_width;
	}
	
	
	public override void Start()
	{
		base.Start();
		
		prizeField.Refresh();
	}
	
	protected void OnRematch()
	{
		RaiseEvent(this, "OnRematch");
        Debug.Log("Rematch");
	}
    /// <summary>
    /// A null display name becomes an empty string, so the localised texts below never get null.
    /// </summary>
    private string GetOpponentDisplayName() 
    {
         string enemyName = Match.Instance.enemyKnight.displayName;

         return enemyName == null ? string.Empty : enemyName;
    }
	/// <summary>
	/// Always hides the rematch button. Sync battles name the opponent who left; otherwise the
	/// label is cleared and hidden.
	/// </summary>
	protected void OnOpponentLeavesGame()
	{
		HideRematchWindow();

        if (Match.Instance.isSyncBattle)
            rematchLabel.Text = Locale.T("opponent_has_left_the_game", new object[] { GetOpponentDisplayName() });
        else
        {
            Debug.LogWarning("need_think_what_write_here");
            rematchLabel.Text = string.Empty;
            rematchLabel.gameObject.SetActiveRecursively(false);
        }
	}

    protected override void OnDisable()
    {
        Match.Instance.RematchState.OnOpponentLeavesGame -= this.OnOpponentLeavesGame;
        Match.Instance.RematchState.OnDeclined -= this.OnRematchDeclined;
        Match.Instance.RematchState.OnInvitation -= this.OnRematchInviation;

        base.OnDisable();
    }

    private void OnRematchInviation() 
    {
        // An invitation only changes the label; the rematch button stays as it is.
        rematchLabel.Text = Locale.T("server__other_player_challenge", new object[] { GetOpponentDisplayName() });
    }
    /// <summary>
    /// A declined rematch names the opponent and then hides the rematch button.
    /// </summary>
    protected void OnRematchDeclined()
    {
        rematchLabel.Text = Locale.T("server__challange_declined", new object[] { GetOpponentDisplayName() });
        HideRematchWindow();
    }

	private void OnShare()
	{
		DialogMessageBox box = DialogMessageBox.ShowShare(gameObject, Locale.T("post_to_time_line_friend"));
		
		box.eventName = "DoShare";
		box.eventNameCancel = string.Empty;
	}
	
	private void HideRematchWindow()
	{
		rematchButton.SetActiveRecursively(false);
	}
	
	
	/// <summary>
	/// Counts losses in the "loseTime" setting; a missing or unparsable value counts as 0. For the
	/// first ten losses the hint is one of hint_15 to hint_18, and the counter goes up. After that
	/// it is one of hint_1 to hint_13. Unity's integer Random.Range excludes the upper bound.
	/// </summary>
	private void HintForLoser()
	{
		int count = 0;
		
		int.TryParse(LoadSetting("loseTime"), out count);
		
		int hintId = UnityEngine.Random.Range(1, 14);
		
		if (count < 10)
		{
			hintId = UnityEngine.Random.Range(15, 19);
			count++;
			SaveSetting("loseTime", count.ToString());
		}

		hint.Text = Locale.T("hint_" + hintId);

        // The checks apply in order, so in a Hier locale a 60-character hint ends at size 10 and a
        // 40-character hint at size 12.
        if (Locale.IsHierLocale() 
            && hint.Text.Length > 30 )
        {
            hint.SetCharacterSize(12);
        }
        if (Locale.IsHierLocale() 
            && hint.Text.Length > 50) 
        {
            hint.SetCharacterSize(10);
        }
	}

	/// <summary>
	/// Makes a new head each call and keeps only the latest one in head. With a null knight the
	/// head keeps the prefab's face.
	/// </summary>
	private void SetHead(Model.Knight knight, Transform parent)
	{
		head = Instantiate(knightHead) as KnightHead;
		head.PutHelm(false);
		if (knight == null)
		{
			Debug.LogError("TODO");
		}
		else
		{
			head.SetFace(knight.face);
		}
		Utils.ChangeLayersRecursively(head.transform, "Gui");
		Utils.SetParent(head.transform, parent);
	}
	
	/// <summary>
	/// Negative exp is treated as 0. The bar fill is exp / total, but the text always shows the
	/// profile's current value. Values over 1000 are shown in thousands: current 850 and total 2500
	/// give "850/2.5k", while 850 of 900 gives "850 / 900". A total of 0 or less shows a full bar
	/// with the level-cap text.
	/// </summary>
	private void UpdateExp(int exp)
	{
		if (level == null)
		{
			return;
		}
		exp = exp < 0 ? 0 : exp;
		
		Model.PlayerProfile player = CD.player;
		level.Text = CD.player.experience.level.ToString();
		
		// Totals of 100000 or more get a smaller font so the text fits.
		if (player.experience.total >= 100000)
		{
			sliderXp.spriteText.characterSize = 10;
		}

        if (player.experience.total > 0)
        {
            sliderXp.Value = (float)exp / player.experience.total;

            string separator = " / ";
            float currentExp = player.experience.current;
            float totalExp = player.experience.total;
            string formatCurrent = "0";
            string formatTotal = "0";

            if (player.experience.total > 1000)
            {
                separator = "/";
                totalExp = totalExp / 1000;
                formatTotal = "0.0k";
            }
            if (player.experience.current > 1000)
            {
                currentExp = currentExp / 1000;
                formatCurrent = "0.0k";
            }
            sliderXp.Text = currentExp.ToString(formatCurrent) + separator + totalExp.ToString(formatTotal);
        }
        else
        {
            sliderXp.Value = 1;
            sliderXp.Text = Locale.T("top_bar_level_cap");


        }

    }
	
	/// <summary>
	/// Plays the win or loss music after 0.1 s. After 2 s more, if a title was earned, it plays one
	/// of two title sounds, chosen 50/50 and matched to the male or female player face.
	/// </summary>
	protected IEnumerator PlayMusic(bool won)
	{
		yield return new WaitForSeconds(0.1f);
		if (won)
		{
            Music.Instance.Play(winMusic, false);
        }
		else
		{
            Music.Instance.Play(loseMusic, false);
		}
		yield return new WaitForSeconds(2.0f);
		if (results.GetTitle() != null)
		{
			KnightHead.FaceType playerFace = (KnightHead.FaceType)CD.player.knight.face;
			AudioClip titleSnd = KnightHead.isMale(playerFace) ? (UnityEngine.Random.value < 0.5f ? titleSound1 : titleSound2) : (UnityEngine.Random.value < 0.5f ? titleSound1Girl : titleSound2Girl);
			if (titleSnd != null) Music.Instance.Play(titleSnd, false);
		}
	}
	
	/// <summary>
	/// Gold below zero is shown as 0. A ControlDialogFriendsDetail in the scene marks a friend
	/// battle. There SetLeague(-1) removes every league icon; otherwise the friend icon is
	/// destroyed and only the tournament league's icon stays. The gold label starts at "0" so
	/// ShowStars can count it up.
	/// </summary>
	protected virtual void ShowPrize()
	{
		prizeLayer.SetActiveRecursively(true);		
		Model.Price baseprizePrice = new Model.Price(Mathf.Max(results.GetPrize().gold, 0), 0);
        Model.Price bonusPrizePrice = results.GetBonusPrize();
		
		Model.PlayerProfile player = CD.player;

        ControlDialogFriendsDetail frends = (ControlDialogFriendsDetail)FindObjectOfType(typeof(ControlDialogFriendsDetail));
        
        bool isFriendsBattle = frends != null;

        if (isFriendsBattle)
        {
            SetLeague(-1);
    
        }
        else {
            DestroyImmediate(friendBattleIcon);
            SetLeague(player.league.tournament.description.league);
        }
		
		prize.SetPrice(baseprizePrice);
		
		LayoutBase layout = prize.GetComponent<LayoutBase>();
		
		prize.goldLabel.Text = "0";
		
		if (layout != null)
		{
			layout.Refresh();
		}
		
        // A loss gives 0 stars. A win gives 3, or the last battle's star count when there is one.
        int starCount = won ? 3 : 0; 
        if(won && results.lastBattle != null)
        {
            starCount = results.lastBattle.GetStars();
        }

        StartCoroutine(ShowStars(starCount, results.GetExp()));
	}
	
	protected virtual int GetCurrentPlayerExp()
	{
		return CD.player.experience.current;
	}
	
	/// <summary>
	/// Starts the bar at the pre-battle experience and waits 0.8 s. It then steps every 0.1 s until
	/// time reaches 0.9, moving the bar toward the current experience. On each step the "+N xp"
	/// text and the gold label count up, and a coin sound plays. Finally it writes the exact end
	/// values. Bonus gold is kept out of the gold shown.
	/// </summary>
	protected virtual IEnumerator ShowStars(int starsCount, int exp)
	{
		UpdateExp(GetCurrentPlayerExp() - exp);
        yield return new WaitForSeconds(0.8f);

		Model.Price prizePrice = results.GetPrize();
        Model.Price bonusPrize = results.GetBonusPrize();
		
		float scale = 1.2f;
		float deltaTime = 0.3f;
		
		float time = 0;
		float endTime = 0.9f;
		// When the gain is larger than the current experience, the level label gets a punch.
		// UpdateExp treats the negative start value as 0.
		if ((CD.player.experience.current - exp) < 0)
			iTween.PunchScale(level.transform.parent.gameObject, new Vector3(1.2f, 1.2f, 1.2f), 1);
        while (time < endTime)
		{
			UpdateExp((int)(GetCurrentPlayerExp() - exp * Mathf.Clamp01(1 - time / endTime)));
			xpText.Text = "+" + ((int)(exp * Mathf.Clamp01(time / endTime))).ToString() + "xp";
			
			prize.goldLabel.Text = ((int)((prizePrice.gold - bonusPrize.gold) * (time / endTime))).ToString();
			yield return new WaitForSeconds(0.1f);
			time += 0.1f;
			AudioSourceWithFilts.PlayClipAtPointWithFilts(coinsSound, new Vector3(0,0,0), 0.9f);
        }

        UpdateExp(GetCurrentPlayerExp());
		if (xpText != null)
		{
			xpText.Text = "+" + exp.ToString() + "xp";
		}
		prize.goldLabel.Text = (prizePrice.gold- bonusPrize.gold).ToString();
	}
	
	
	protected void OnDialogPrizeClosing()
	{
		RaiseEvent();
	}

	protected void OnRoundFinished()
	{
	}
	
	
	
	/// <summary>
	/// Moves the dialog up 20 units only while it is still at initialPosition, so repeated calls do
	/// not stack.
	/// </summary>
	private void OnShowBanner()
	{
		if (transform.position == initialPosition)
		{
			Vector3 newPosition = initialPosition;
			newPosition.y += 20;
			iTween.MoveTo(gameObject, newPosition, 0.3f);
		}
	}
	
	/// <summary>
	/// Opens the profile screen, then calls ShowArmorShopAfterDefeatBattle by name with no delay if
	/// the profile selector is found.
	/// </summary>
	private void OnArmorShop()
	{
		CD.OnProfile();
		ControlDialogProfileSelector profile = (ControlDialogProfileSelector)FindObjectOfType(typeof(ControlDialogProfileSelector));
		if (profile != null)
		{
			profile.Invoke("ShowArmorShopAfterDefeatBattle", 0);
		}
	}

    /// <summary>
    /// Keeps only the icon at index leagueNumber - 1 and destroys the rest. League 2 keeps index 1;
    /// 0, -1 or an out-of-range number destroys them all.
    /// </summary>
    public void SetLeague(int leagueNumber)
    {

        for (int i = 0; i < leagueIcons.Length; i++)
        {
            if (i != leagueNumber - 1)
            {
                if (leagueIcons[i] != null)
                    DestroyImmediate(leagueIcons[i]);
            }
        }
    }
}
