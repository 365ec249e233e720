/*
 * Builds the tournament screen: a castle background, the tournament name, an optional prize (an
 * ability or a title), and one shield button per rival laid out in a grid. Init fills the prize
 * area first and then calls ShowRivalShields, which wires each shield to send "OnRivalSelected"
 * plus its index back to this object. A selection compares PvE stamina with GetBattlePrice. If
 * stamina is short, it opens the refill dialog. Otherwise it animates a stamina icon toward the
 * shield, stores the chosen rival and raises this dialog's event, so a listener can read
 * GetSelected and GetSelectedIndex.
 */
using UnityEngine;
using System.Collections.Generic;
using Model;

public class ControlDialogTournamentView : ControlDialog
{
	public TopBar topbarPrefab;
	protected Model.Tournament tournament;
	public ControlShieldButton shieldPrefab;
	public LayoutGrid layout;
	
	public CastleBackground castleBackground;
	public SpriteText name;
	public SpriteText nameShadow;
	public SpriteText prize;
	public SpriteText prizeShadow;
	public SpriteText titleDescription;
    protected Model.Knight selectedKnight;
    protected int selectedKnightIndex;
	
	public ControlDialogRanking rankingPrefab;
	
	public GameObject abilityPrizeLayer;
	public GameObject titlePlace;
	public GameObject buttonClose;
	public ControlButtonAbility[] abilityButtons;
	
	public GameObject bigStaminaIcon;
	GameObject staminaIcon;	
	public StaminaBar pveBar;
	
	/// <summary>
	/// Target points for the flying stamina icon, one per shield slot and indexed by rival index.
	/// The x values step by 90, the same as the non-widescreen column step in ShowRivalShields.
	/// </summary>
	List<Vector2> coordinations = new List<Vector2>{
		new Vector2(-163.5633f, -57.08167f), 
		new Vector2(-73.56331f, -57.08167f), 
		new Vector2(16.43669f, -57.08167f), 
		new Vector2(106.4367f, -57.08167f), 
		new Vector2(196.4367f, -57.08167f), 
	};
	
	public override void Awake() {
		base.Awake();
		// The top bar is parented under this dialog, so it is moved and destroyed together with
		// it.
		TopBar topbar = (TopBar)Instantiate(topbarPrefab);
		topbar.HideAdditionalButtons();
		topbar.transform.parent = transform;
	}
	
	void OnMenu() {
		CD.OnMenu();
	}
	
	void OnRanking() {
		// Ignored while a tutorial is on screen, so the ranking cannot open over it.
		if(TutorialManager.GetInstance().TutorShown) return;
		
		var rankingDialog = rankingPrefab.Instantiate<ControlDialogRanking>();
		rankingDialog.transform.parent = transform;
	}

	public void Init (Model.Tournament tournament, Model.Abilities.Ability ability, Title title) {
		this.tournament = tournament;
		
		// The close button is hidden only on the level 1 tournament while the battle tutorial has
		// not yet been shown.
		if (tournament.GetLevel() == 1 && !TutorialManager.IsBattleTutorialShown()) {
			buttonClose.SetActive(false);
		} else {
			buttonClose.SetActive(true);
		}
		
		castleBackground.Init(tournament.GetCareer(), false);
		titlePlace.gameObject.SetActiveRecursively(false);
		
		// The prize layers start hidden and the prize text empty; at most one branch below turns a
		// layer back on, so a tournament with neither an ability nor a title name shows no prize.
		abilityPrizeLayer.SetActiveRecursively(false);
		prize.Text = string.Empty;
		prizeShadow.Text = prize.Text;
		
		if (ability.name != string.Empty) {
			abilityPrizeLayer.SetActiveRecursively(true);
			
			var captionPrize = Locale.T("ability_title__" + ability.name);
			
			prize.Text = Locale.T("prize_tournament_ability", captionPrize);
			prizeShadow.Text = prize.Text;
			
			// The amount is raised for display and put back afterwards, so the caller's ability
			// object keeps its own amount. The base is amount plus level divided, as integers, by
			// NumberOfTournaments, and each button gets the next value: if that base is 2, three
			// buttons show 2, 3 and 4.
			var abilityAmount = ability.amount;
			ability.amount += tournament.GetLevel() / Model.Tournament.NumberOfTournaments;
			
			foreach(var button in abilityButtons) {
				button.SetAbility(ability);
				ability.amount++;
			}
			
			ability.amount = abilityAmount;
		}	
		else if (title.name != string.Empty) {			
			titleDescription.Text = title.isAccessible ? Locale.T("prize_tournament_title_unclock") : Locale.T("prize_tournament_title_descr");
			prize.Text = Locale.T("prize_tournament_title", title.caption);
			prizeShadow.Text = prize.Text;
			
			// The title icon prefab is loaded by its icon name from Resources, and titlePlace is
			// only shown once the icon has been added to it.
			var prefab = Resources.Load("Prefabs/TitleIcons/" + title.icon);
			var icon = (GameObject)Instantiate(prefab);
			Utils.SetParent(icon.transform, titlePlace.transform);
		
			titlePlace.gameObject.SetActiveRecursively(true);
		}
		
		ShowRivalShields();
        
        name.Text = tournament.GetName();
		nameShadow.Text = name.Text;
		
		TutorialManager.GetInstance().Check(this);
	}
	
	/// <summary>
	/// The next rival is the battle-win count stored for this level plus one, e.g. 0 stored gives
	/// rival index 1.
	/// </summary>
	int GetNextRivalIndex(){
		var settings = CD.player.personalSettings;
		return settings.GetBattleWin(tournament.GetLevel()) + 1;
	}
	
	int GetBattlePrice(int battle) {
		var settings = CD.player.personalSettings;
		// This is true when the tournament's level is exactly one above the won-tournament count.
		// In that case every battle costs 1; otherwise the price is the index plus one, e.g. rival
		// 3 costs 4.
		bool firstPlayTournament = tournament.GetLevel() - 1 == settings.GetWonTournament();
		return firstPlayTournament ? 1 : battle + 1;
	}
	
	protected void ShowRivalShields() {
		// Shields are spaced 100 apart on wide screens and 90 otherwise.
		layout.columnStep = new Vector3((Utils.isWideScreen() ? 100 : 90), 0, 0);
        var rivals = tournament.GetRivals();
		
		var settings = CD.player.personalSettings;
		var rivalIndex = GetNextRivalIndex();	
		
		// For the masters tutorial on level 2, the grid is moved to x 120 and spaced 120 apart.
		if(FeatureUpdateManager.MastersTutorials && tournament.GetLevel() == 2) {
			layout.transform.localPosition = new Vector3(120, layout.transform.localPosition.y, layout.transform.localPosition.z);
			layout.columnStep.x = 120;
		}
			
		for (var i = 0; i != rivals.Length; i++) {
			var shield = (ControlShieldButton)Instantiate(shieldPrefab);
			shield.transform.parent = layout.transform;
			
			var star = settings.GetBattleStars(tournament.GetLevel(), i);
			
			// Only the next rival can be fought, unless the won-tournament count has reached this
			// level, in which case every rival is open.
			shield.SetEnabled(i == rivalIndex || 
				settings.GetWonTournament() >= tournament.GetLevel());
				
			shield.handler = gameObject;
			// The name must match one of the OnRivalSelected0 to OnRivalSelected4 handlers below,
			// which exist only for indices 0 to 4.
			shield.eventName = "OnRivalSelected" + i;
			shield.Init(rivals[i], star, i, rivals.Length, GetBattlePrice(i));
			
			if(FeatureUpdateManager.MastersTutorials && tournament.GetLevel() == 2) {
				shield.lavre.SetActive(false);
				shield.titleNo.gameObject.SetActive(false);
				shield.title.spriteText.maxWidth = 60;
				shield.title.transform.localPosition += new Vector3(0, 12, 0);
				if(i == 0) {
					shield.title.Text = Locale.T("master_of_spear_name");
				}
				if(i == 1) {
					shield.title.Text = Locale.T("master_of_shield_name");
				}
				if(i == 2) {
					shield.title.Text = Locale.T("master_of_magic_name");
				}
			}
			
			// The next-rival tutorial is forced only before any tournament is won, and only when
			// the next rival is index 1.
			if (settings.GetWonTournament() == 0 && i == rivalIndex && i == 1) {
				TutorialManager.GetInstance().ForceShowTutorial(this, "TutorialNextRival");
			}
        }

		// Runs after all shields are parented, so the grid places every one of them.
		layout.Refresh();
	}
	
	void OnRivalSelected0() { OnRivalSelected(0); }
	void OnRivalSelected1() { OnRivalSelected(1); }
	void OnRivalSelected2() { OnRivalSelected(2); }
	void OnRivalSelected3() { OnRivalSelected(3); }
	void OnRivalSelected4() { OnRivalSelected(4); }
    void OnRivalSelected(int index) {
		// Uses the same price that the shield displays, so the check matches what the player sees.
		if (CD.player.staminaPve.remain < GetBattlePrice(index)) {
			ShowRefillStaminaDialog();
		} else {
			pveBar.StaminaAnimation(1);
			UsedStaminaAnimatoin(index);
			
			selectedKnightIndex = index;
        	selectedKnight = tournament.GetRivals()[selectedKnightIndex];
        	RaiseEvent();
		}
    }
	
	void UsedStaminaAnimatoin(int index) {
		// Only one flying icon exists at a time; a new call does nothing until the previous icon
		// is destroyed one second after it was created.
		if (staminaIcon != null) return;
		
		staminaIcon = (GameObject)Instantiate(bigStaminaIcon);
		staminaIcon.transform.parent = bigStaminaIcon.transform;
		// The copy sits 5 units lower on z than the source icon.
		staminaIcon.transform.position = new Vector3(bigStaminaIcon.transform.position.x, bigStaminaIcon.transform.position.y, bigStaminaIcon.transform.position.z - 5);
		iTween.MoveTo(staminaIcon, iTween.Hash("x", coordinations[index].x, "y", coordinations[index].y, "time", 1));
		iTween.ScaleTo(staminaIcon, iTween.Hash("x", 0.5f, "y", 0.5f, "time", 1));
		// Fades out over the last 0.01 s of the 1 s move, just before DestroyObject removes it at
		// 1 s.
		iTween.FadeTo(staminaIcon, iTween.Hash("alpha", 0, "delay", 0.99f, "time", 0.01f));
		DestroyObject(staminaIcon, 1f);
	}
	
	void OnBack() {
		CD.OnPve();
	}
	
	void ShowRefillStaminaDialog() {
		CD.RefillEnergy(StaminaType.PVE, true);
	}

    public Model.Knight GetSelected() {
        return selectedKnight;
    }
	
    public int GetSelectedIndex() {
        return selectedKnightIndex;
    }
}
