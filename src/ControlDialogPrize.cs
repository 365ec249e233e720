/*
 * Runs the end-of-battle result dialog. Init stores the results and achievements, toggles victory
 * or defeat visuals, starts the music coroutine, picks a loser hint or ability advice, then calls
 * ShowPrize. ShowPrize starts ShowStars, which counts up experience, gold and stars over 0.3 s per
 * star, alongside the flag animation. When the dialog closes, OnDialogPrizeClosing shows each
 * remaining achievement through a fade out and fade in, with currentAchievement as the shared
 * cursor, and raises the event once none remain. ShowPrize, ShowStars and GetCurrentPlayerExp are
 * virtual so subclasses can change this flow.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using Model;
using Model.Statistic;

public class ControlDialogPrize : ControlDialog {
    public GameObject prizeLayer;
    public Price prize;
	public UIButtonCustom[] stars;
    public SpriteLabel achievementsTitle;
	public GameObject achievementsLayer;

    // === backgrounds ===
    public GameObject victoryIcon;
    public GameObject defeatIcon;
    public GameObject victoryBackground;
    public GameObject defeatBackground;

    // === sounds ===
    public AudioClip coinsSound;
    public AudioClip loseMusic;
    public AudioClip winMusic;
    public AudioClip achievMusic;
    public AudioClip titleSound1;
    public AudioClip titleSound2;
    public AudioClip titleSound1Girl;
    public AudioClip titleSound2Girl;

    protected ITournamentResults results;
    protected bool won;

    private Achievement[] achievements;
    /// <summary>
    /// Index of the next achievement to show; ShowAchievements advances it.
    /// </summary>
    private int currentAchievement;

    protected Vector3 initialPosition;
    public ControlFlagMover flagMover;

    public SpriteText hint;

    public UISlider sliderXp;
    public SpriteText xpText;
    public SpriteText level;

    public ControlButtonAbility abilityButton;
    public GameObject armoryButton;
	public GameObject magicShopButton;
	public ControlDialog armorShopPrefab;

	public ControlDialog magicShopPrefab;
	protected ControlDialog magicShop;
	/// <summary>
	/// Charges taken off the shown ability amount at the start of ShowStars and added back one per
	/// star after the first.
	/// </summary>
	protected int AdditionalMagic = 0;

    public virtual void Init(ITournamentResults results, Achievement[] achievements) {
        this.results = results;
		this.won = results.IsLeftKnightWin();
		this.achievements = achievements;
		victoryIcon.SetActiveRecursively(won);
		defeatBackground.SetActiveRecursively(!won);
		defeatIcon.SetActiveRecursively(!won);
		StartCoroutine(PlayMusic(won));

		armoryButton.SetActiveRecursively(false);
		magicShopButton.SetActiveRecursively(false);
		// Both shop buttons are hidden just above; HintForLoser may re-show one. Winners get
		// ability advice only when the results report abilities used.
		if(!won) HintForLoser();
		else if(results.isAbilitiesUsed()) ShowAbilityAdvise();

		ShowPrize();
    }

	private void ShowAbilityAdvise() {
		// Advice starts at knight level 3 and is queued only when no ability in an active slot,
		// position below maxAbilities, has a nonzero amount.
		if (CD.player.knight.level < 3)
			return;

		bool isEmptyMagic = true;
		foreach(var ability in CD.player.abilities) {
			if(ability.position < CD.player.knight.maxAbilities && ability.amount != 0) {
				isEmptyMagic = false;
				break;
			}
		}

		if(isEmptyMagic) {
			IngameNotification notification = new IngameNotification(Locale.T("ability_ends_advise")
				, string.Empty, IngameNotification.Type.EMPTY_MAGIC, string.Empty, IngameNotification.Action.MagicShop);
			IngameNotifications.Instance.AddToQueue(notification);
		}
	}


	private void HintForLoser() {
		int loseTime = 0;
		// loseTime is a stored defeat count capped at 10; it stays 0 when the saved value does not
		// parse.
		int.TryParse(LoadSetting("loseTime"), out loseTime);
		// The int overload of Random.Range excludes its upper bound, so hintId is one of 15 to 21;
		// the id picks both the localized hint and which shop button appears.
		int hintId = UnityEngine.Random.Range(15, 22);

		if(loseTime < 10) {
			loseTime++;
			SaveSetting("loseTime", loseTime.ToString());
		}

		armoryButton.SetActiveRecursively(hintId == 15 || hintId == 17 || hintId == 18 || hintId == 19 || hintId == 22);
		magicShopButton.SetActiveRecursively(hintId == 16 || hintId == 21);

		hint.Text = Locale.T("hint_" + hintId);
		// For IsHierLocale locales the font shrinks to 12 above 30 characters and to 10 above 50;
		// the second check runs last, so the smaller size wins.
		if(Locale.IsHierLocale() && hint.Text.Length > 30) {
			hint.SetCharacterSize(12);
		}
		if(Locale.IsHierLocale() && hint.Text.Length > 50) {
			hint.SetCharacterSize(10);
		}
	}

    private void UpdateExp(int exp) {
        if(level == null) return;

        // Values over 1000 are shown in thousands with one decimal, and the separator loses its
        // spaces once total exceeds 1000, e.g. current 1500 of total 4000 shows 1.5k/4.0k.
        exp = exp<0 ? 0 : exp;
        PlayerProfile profile = CD.player;
        level.Text = CD.player.experience.level.ToString();
		if(profile.experience.total >= 100000) {
			sliderXp.spriteText.characterSize = 10;
		}
        if(profile.experience.total > 0) {
			string separator = " / ";
			float currentExp = (float)profile.experience.current;
			float totalExp = (float)profile.experience.total;
			string formatCurrent = "0";
			string formatTotal = "0";
			if(profile.experience.total > 1000) {
				separator = "/";
				totalExp /= 1000f;
				formatTotal = "0.0k";
			}
			if(profile.experience.current > 1000) {
				currentExp /= 1000f;
				formatCurrent = "0.0k";
			}
            // The bar fill uses the passed exp so ShowStars can animate it, while the text always
            // shows the profile's current experience.
            sliderXp.Value = (float)exp / (float)profile.experience.total;
			sliderXp.Text = currentExp.ToString(formatCurrent) + separator + totalExp.ToString(formatTotal);
        } else {
            // A total of zero or less is treated as the level cap: full bar and the cap text.
            sliderXp.Value = 1;
            sliderXp.Text = Locale.T("top_bar_level_cap");
        }
    }

    protected override void OnDialogClose() {
        base.OnDialogClose();
    }

    /// <summary>
    /// Plays win or lose music after 0.1 s, then after 2 more seconds a title voice if the results
    /// carry a title: the male or female clip pair is chosen by the knight's face, and each clip in
    /// the pair has even odds.
    /// </summary>
    protected IEnumerator PlayMusic(bool won) {
        yield return new WaitForSeconds(0.1f);
        if(won) Music.Instance.Play(this.winMusic);
        else Music.Instance.Play(this.loseMusic);
        yield return new WaitForSeconds(2f);
        if(results.GetTitle() != null) {
            KnightHead.FaceType playerFace = (KnightHead.FaceType)CD.player.knight.face;
            AudioClip titleSnd = KnightHead.isMale(playerFace) ?
                (UnityEngine.Random.value<0.5f ? titleSound1 : titleSound2) :
                (UnityEngine.Random.value<0.5f ? titleSound1Girl : titleSound2Girl);
            if (titleSnd != null)
                Music.Instance.Play(titleSnd);
        }
    }

    protected virtual void ShowPrize() {
		prizeLayer.SetActiveRecursively(true);
		achievementsLayer.SetActiveRecursively(false);

		// Only the gold part is shown; the label starts at 0 and ShowStars counts it up.
		Model.Price goldPrize = new Model.Price(results.GetPrize().gold, 0);
		Model.Price bonusPrize = results.GetBonusPrize();
		results.GetGoldBoost();

		this.prize.SetPrice(goldPrize);
		LayoutBase layout = this.prize.GetComponent<LayoutBase>();
		this.prize.goldLabel.Text = "0";
		if(layout != null) layout.Refresh();

		// A defeat gives zero stars; a win gives 3 unless lastBattle supplies its own count.
		int starsCount = (won)? 3: 0;
		if(won && results.lastBattle != null) starsCount = results.lastBattle.GetStars();
		StartCoroutine(ShowStars(starsCount, results.GetExp()));
		StartCoroutine(flagMover.ShowFlags(results));
	}

	protected virtual int GetCurrentPlayerExp() {
		return CD.player.experience.current;
	} 

	protected virtual IEnumerator ShowStars(int starsCount, int exp) {
		// The bar starts at the experience before this battle, current minus exp.
		UpdateExp(GetCurrentPlayerExp() - exp);
		yield return new WaitForSeconds(0.8f);
		Model.Price prizePrice = results.GetPrize();
		Model.Price bonusPrize = results.GetBonusPrize();
		float scale = 1.2f;
		float deltaTime = 0.3f;
		float time = 0;
		// The animation lasts 0.3 s per star, e.g. 3 stars give 0.9 s; with zero stars the loop
		// never runs and the final values are set at once.
		float endTime = starsCount * deltaTime;
		bool hasAbilityPrize = abilityButton != null && abilityButton.ability != null && abilityButton.ability.name != string.Empty;
		int additionalMagic = AdditionalMagic;
		// abilityAmount starts at amount minus AdditionalMagic and gains one per star after the
		// first while additionalMagic lasts, e.g. amount 5, AdditionalMagic 2 and 3 stars show 3,
		// 4, 5.
		int abilityAmount = (abilityButton != null && abilityButton.ability != null) ? (abilityButton.ability.amount - AdditionalMagic) : 0;

		// A negative pre-battle value means the player levelled up in this battle, so the level
		// badge is punched.
		if(CD.player.experience.current - exp < 0) {
			iTween.PunchScale(level.transform.parent.gameObject, new Vector3(1.2f, 1.2f, 1.2f), 1f);
		}

		int index = 0;
		while (time < endTime) {
			// Each 0.1 s tick moves the bar, xp label and gold label linearly toward their final
			// values; the gold shown excludes the bonus part.
			UpdateExp((int) (GetCurrentPlayerExp() - exp * Mathf.Clamp01(1 - time / endTime)));
			xpText.Text = "+" + ((int)(exp * Mathf.Clamp01(time / endTime))).ToString() + "xp";
			this.prize.goldLabel.Text = ((int)((prizePrice.gold - bonusPrize.gold) * (time / endTime))).ToString();
			// Star n is revealed on the first tick where time reaches n times deltaTime.
			if(time >= deltaTime * index) {
				if (index < starsCount) {
					stars[index].SetControlState(UIButton.CONTROL_STATE.NORMAL);
					stars[index].defaultControlState = UIButton.CONTROL_STATE.NORMAL;
					iTween.PunchScale(stars[index].gameObject, new Vector3(scale, scale, scale), 3 * deltaTime);
					if(hasAbilityPrize) {
						if(index == 0) {
							abilityButton.amountLabel.Text = abilityAmount.ToString();
						} else {
							additionalMagic--;
							if(additionalMagic >= 0) {
								abilityAmount++;
								abilityButton.amountLabel.Text = abilityAmount.ToString();
							}
						}
					}
				}
				index++;
			}
			yield return new WaitForSeconds(0.1f);
			time += 0.1f;
			AudioSourceWithFilts.PlayClipAtPointWithFilts(coinsSound, new Vector3(0, 0, 0), 0.9f);
		}
		// The ticks stop short of endTime, so every label is set to its exact final value here.
		UpdateExp(GetCurrentPlayerExp());
		if(xpText != null) xpText.Text = "+" + exp + "xp";
		this.prize.goldLabel.Text = (prizePrice.gold - bonusPrize.gold).ToString();
		if(hasAbilityPrize) {
			abilityButton.amountLabel.Text = abilityButton.ability.amount.ToString();
		}
	}

    /// <summary>
    /// Shows achievements[currentAchievement] and advances the cursor, so callers must check it is
    /// still in range, as OnDialogPrizeClosing does.
    /// </summary>
    protected void ShowAchievements() {
        this.hint.transform.parent.gameObject.SetActiveRecursively(false);
        Music.Instance.Play(achievMusic);

        prizeLayer.SetActiveRecursively(false);
        achievementsLayer.SetActiveRecursively(true);
        achievementsTitle.Text = Locale.T(achievements.Length == 1 ? "achievements__title_single" : "achievements__title_multiple");
        LoadAchievement(achievementsLayer.transform, achievements[currentAchievement]);
		currentAchievement++;
	}

	protected void OnDialogPrizeClosing() {
		if (currentAchievement < achievements.Length) {
			ShowAchievementsAnimated();
		} else {
			RaiseEvent();
		}
	}

	protected void ShowAchievementsAnimated() {
		UserInputBlocker.Instance.blocked = true;
		// The first achievement fades out the prize layer, later ones fade out the previous
		// achievement; input stays blocked until iTween calls stage 2 by name on this object.
		GameObject current = (currentAchievement == 0) ? prizeLayer : achievementsLayer;
		iTween.ColorTo(current, iTween.Hash("a", 0f, "time", 0.2f, "oncompletetarget", gameObject, "oncomplete", "ShowAchievementsAnimatedStage2"));
	}

	protected void ShowAchievementsAnimatedStage2() {
		Debug.Log("ShowAchievementsAnimatedStage2");
		UserInputBlocker.Instance.blocked = false;
		ShowAchievements();
		iTween.ColorFrom(achievementsLayer, iTween.Hash("a", 0f, "time", 0.2f));
	}

    protected void OnRoundFinished() {
    }

    void LoadAchievement(Transform place, Achievement achievement) { //load achievement to target
        // Expects children named Picture, Title and Description under place; the picture's old
        // children are destroyed before the achievement prefab is loaded by its id name.
        Transform picture = place.transform.Find("Picture").transform;
        Utils.DestroyAllChildren(picture);
        string path = "Prefabs/Achievements/" + achievement.GetIdName();
        var loaded = (GameObject)Instantiate((GameObject)Resources.Load(path));
        Utils.SetParent(loaded.transform, picture);
        SpriteLabel title = place.transform.Find("Title").GetComponent<SpriteLabel>();
        title.Text = achievement.GetLocalizedTitle();
        SpriteLabel description = place.transform.Find("Description").GetComponent<SpriteLabel>();
        description.Text = achievement.GetLocalizedDescription();
    }

    void OnShowBanner() {
        // The dialog is raised by 20 units only while it sits at initialPosition, so repeated
        // calls do not stack.
        if(transform.position == initialPosition) {
            Vector3 raisedPosition = initialPosition;
            raisedPosition.y += 20;
            iTween.MoveTo(gameObject, raisedPosition, 0.3f);
        }
    }

    void OnArmorShop() {
        CD.OnProfile();
        ControlDialogProfileSelector profileSelector = (ControlDialogProfileSelector)FindObjectOfType(typeof(ControlDialogProfileSelector));
        if(profileSelector != null) {
            // Invoke with zero delay calls the profile selector's method by name; its z is then
            // moved by minus 10.
            profileSelector.Invoke("ShowArmorShopAfterDefeatBattle", 0.0f);
            profileSelector.transform.localPosition += new Vector3(0f, 0f, -10f);
        }
    }

    void OnMagicShop() {
		var shopDialog = (ControlDialogMagicShop)magicShopPrefab.CreateInstance(gameObject);
		// The shop is kept in magicShop so OnReturn can close it; its handler is this dialog's
		// object.
		magicShop = shopDialog;
		shopDialog.Init(Model.ShopProviders.magicShop());
		
		Utils.SetParent(shopDialog.transform, transform);
		shopDialog.transform.localPosition = new Vector3(0, 0, -20);
		shopDialog.handler = gameObject;
    }

    void OnReturn() {
		if(magicShop != null) {
			magicShop.CloseDialog();
		}
    }
}
