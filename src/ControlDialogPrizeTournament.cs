/*
 * Tournament result dialog that stands apart from ControlDialogPrize. Init shows either an ability
 * prize or a title, lights the earned stars, moves the stars down when there is no prize, starts
 * the win music and clears the tutorial flag. ShowItemReward can add an item card afterwards and
 * moves the stars back up. On closing it sets the flag again, re-runs the tutorial check against
 * the map and raises the event only for a first-time result.
 */
using UnityEngine;
using System.Collections;
using Model;
using Model.Statistic;

public class ControlDialogPrizeTournament : ControlDialog {
    public UIButtonCustom[] stars;
	public ControlButtonAbility abilityButton;
	public GameObject title;
	public GameObject resultTitle;
	public GameObject share;

	public AudioClip winTounamentMusic;
	public ControlShopItem itemCard;
	public bool showHorseGuide = false;
	/// <summary>
	/// Set from the first-time flag in Init; it decides in OnDialogPrizeClosing whether the event
	/// is raised.
	/// </summary>
	private bool moveToNextTournament = false;
	public Price rewardForShare;

	public void Init(TournamentResultsServerGame results, Model.Abilities.Ability ability, bool isFisrtTime) {
		rewardForShare.SetPrice(50, 0);

		bool hasPrize = false;
		moveToNextTournament = isFisrtTime;

		// The ability prize shows only when there is no title; its amount includes the extra magic
		// from the results.
		if(ability.name != string.Empty && results.GetTitle() == null) {
			abilityButton.SetAbility(ability);
			abilityButton.amountLabel.Text = (ability.amount + results.GetAdditionalMagic()).ToString();
			resultTitle.SetActive(true);
			hasPrize = true;
		} else {
			resultTitle.SetActive(false);
		}

        if(results != null && results.GetTitle() != null) {
			title.SetActiveRecursively(true);
			GameObject titleIcon = TitleItemButton.LoadTittle(results.GetTitle().icon, results.GetTitle().isAccessible);
			if(titleIcon != null) {
				titleIcon.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
				Utils.SetParent(titleIcon.transform, title.transform);
			}
			hasPrize = true;
		} else {
			title.SetActiveRecursively(false);
		}

		if(results != null) {
			// stars must have at least GetStars() entries.
			for(int i = 0; i < results.GetStars(); i++) {
				stars[i].SetControlState(UIButton.CONTROL_STATE.NORMAL);
				stars[i].defaultControlState = UIButton.CONTROL_STATE.NORMAL;
			}
		} else {
			Debug.LogError("TODO count stars manualy");
		}

		// With neither an ability nor a title the stars move down 30 units; ShowItemReward later
		// moves them up 20.
		if(!hasPrize) {
			for(int i = 0; i < stars.Length; i++) {
				stars[i].transform.localPosition -= new Vector3(0, 30, 0);
			}
		}

		StartCoroutine(PlayMusic());
		// The flag stays false while this dialog is open and is set true again in
		// OnDialogPrizeClosing.
		TutorialManager.GetInstance().SetTournamentPrizeDialogShowing(false);
		Tournament tournament = Tournament.GetTournament(CD.player.personalSettings.GetTournament());
		int level = tournament.GetLevel();
		share.SetActiveRecursively(false);
	}

	public void ShowItemReward(GoodsProvider.Item item) {
		itemCard.gameObject.SetActive(true);
		itemCard.buyButton.gameObject.SetActive(false);
		itemCard.transform.localPosition += new Vector3(0, 0, -10);
		for(int i = 0; i < stars.Length; i++) {
				stars[i].transform.localPosition += new Vector3(0, 20, 0);
		}
		itemCard.Init(item, false);
		itemCard.SetStatsSize(1f);
	}
	
	protected IEnumerator PlayMusic() {
        yield return new WaitForSeconds(0.1f);
        Music.Instance.Play(this.winTounamentMusic);
    }

	public void OnShare() {
	}
	
    public void OnDialogPrizeClosing() {
		TutorialManager.GetInstance().SetTournamentPrizeDialogShowing(true);
		ControlDialogMapView map = (ControlDialogMapView)FindObjectOfType(typeof(ControlDialogMapView));
		TutorialManager.GetInstance().Check(map);
		if(moveToNextTournament) RaiseEvent();
		CloseDialog();
    }
}
