/*
 * Runs a three-round tutorial duel against the master of magic. Init sets up the opponent and
 * gives the player a fixed set of four abilities. ShowRoundDialog builds each round from clones of
 * both knights and adjusts the opponent's stats for that round. PerformStartActionForRound and
 * PerformEndActionForRound branch on results.GetRoundsCount() to play master speech, show arrows
 * and blockers, and unlock buttons. Continue reports whether the tutorial may advance, using
 * roundState and a chain of one-shot flags for the walkthrough after the battle. The player's
 * maxAbilities is saved in Init and restored once the third round is counted.
 */
using Model;
using UnityEngine;
using static Model.Abilities;
using Model.Effects;
using System;

public class ControlDialogMagicMaster : ControlDialogMaster
{
	/// <summary>
	/// Holds the player's maxAbilities from before PrepareTutorialAbilities forces it to 4. It is
	/// written back only in the round-2 branch of PerformEndActionForRound.
	/// </summary>
	private int savedAbilitiesCount;
	/// <summary>
	/// Continue sets profileOpened, magicShopOpened, abilityDragged and profileClosed in that
	/// order, and each condition also needs the earlier flags. This makes every walkthrough step
	/// return true only once.
	/// </summary>
	private bool profileOpened;
	private bool profileClosed;
	private bool magicShopOpened;
	private bool abilityDragged;
	/// <summary>
	/// Set when a TutorialClickableTarget first appears after the shop opens. abilityDragged is set
	/// once that target is gone again.
	/// </summary>
	private bool dragHintAppears;

	/// <summary>
	/// Names and resets the opponent and replaces the player's abilities. Only on tournament level
	/// 2 with MastersTutorials on does it force every opponent armor piece to level 19 and career
	/// "warlock". The base Init runs last, with the modified knights.
	/// </summary>
	public override void Init(Model.Knight leftKnight, Model.Knight rightKnight, Model.Background background, int tournamentLevel, int battleIndex)
    {
		rightKnight.displayName = Locale.T("master_of_magic_name");
		rightKnight = ResetAbilities(rightKnight);
		leftKnight = PrepareTutorialAbilities(leftKnight);

		if (tournamentLevel == 2 && FeatureUpdateManager.MastersTutorials)
		{
			for (int i = 0; i != rightKnight.armors.Length; ++i)
			{
				rightKnight.armors[i].level = 19;
				rightKnight.armors[i].career = "warlock";
			}
		}

		base.Init(leftKnight, rightKnight, background, tournamentLevel, battleIndex);
    }

	private Model.Knight PrepareTutorialAbilities(Model.Knight knight)
	{
		// This must be read before the cap is overwritten on the next line, or the original value
		// is lost.
		savedAbilitiesCount = CD.player.knight.maxAbilities;

		CD.player.knight.maxAbilities = 4;

		// The tutorial steps pair buttons with these names in this order. Round 1 enables button 0
		// and waits for MagicShield, the end of round 0 enables button 1 and waits for TimeRevert,
		// and round 2 enables buttons 2 and 3 and waits for ExplodeLance and Gallop.
		Model.Abilities newAbilities = new Abilities(
			CD.player.career,
			new string[] { 
			"MagicShield", 
			"TimeRevert", 
			"ExplodeLance", 
			"Gallop" 
		});

		knight.SetAbilities(newAbilities);

		return knight;
	}

	/// <summary>
	/// Adjusts the opponent's battle copy for the round index. Round 0 sets melee attack min and
	/// max to the player's hit points as an int. Round 1 uses half of that with integer division,
	/// so 75 HP gives 37. Round 2 leaves attack alone and sets koefHp to 0.1. Any other index
	/// changes nothing.
	/// </summary>
	private void PrepareKnightsForRound(int roundIndex)
	{
		int damage = System.Convert.ToInt32(leftKnightBattleCopy.GetHitPoints());

		if (roundIndex == 0)
		{
			rightKnightBattleCopy.knight.armors[(int)Model.Armor.Slot.MELEE].attackMax = damage;
			rightKnightBattleCopy.knight.armors[(int)Model.Armor.Slot.MELEE].attackMin = damage;
		}

		if (roundIndex == 1)
		{
			rightKnightBattleCopy.knight.armors[(int)Model.Armor.Slot.MELEE].attackMax = damage / 2;
			rightKnightBattleCopy.knight.armors[(int)Model.Armor.Slot.MELEE].attackMin = damage / 2;
		}

		if (roundIndex == 2)
		{
			rightKnightBattleCopy.knight.koefHp = 0.1f;
		}
	}

	/// <summary>
	/// Each round gets a new round dialog and fresh clones of leftKnight and rightKnight. Per-round
	/// changes touch only the clones until CountRound copies them back.
	/// </summary>
	protected override void ShowRoundDialog()
	{
		MusicPlay();

		roundDialog = (ControlDialogRound)roundPrefab.CreateInstance(gameObject);
		leftKnightBattleCopy = leftKnight.Clone();
		rightKnightBattleCopy = rightKnight.Clone();

		// The number of rounds recorded so far serves as the index of the round about to start.
		PrepareKnightsForRound(results.GetRoundsCount());

		StrategyKnightPlayerTarget leftStrategy = new StrategyKnightPlayerTarget(weatherEffect.Weather);
		StrategyKnight rightStrategy = new StrategyKnightAIPredefinedShieldHitter(0f);

		// Both fighters start waiting. The countdown that starts the round is shown from the
		// speech callbacks in PerformStartActionForRound.
		leftStrategy.initialState = new Knight.States(leftStrategy.StateWaitingForStart);
		rightStrategy.initialState = new Knight.States(rightStrategy.StateWaitingForStart);

		roundDialog.Init(leftKnightBattleCopy, rightKnightBattleCopy, career, false, leftStrategy, rightStrategy, false);
		roundDialog.enablePauseMenu = false;

		PerformStartActionForRound();
	}

	/// <summary>
	/// Sets roundState to Start, which Continue reads. For indices 0 to 2 it locks every ability
	/// button, then unlocks only the ones this step teaches. Round 0 makes the opponent use
	/// LaserTarget, Gallop, LaserTarget and ExplodeLance after the speech. Round 1 makes it use
	/// StoneArmor.
	/// </summary>
	private void PerformStartActionForRound() 
	{

		roundState = RoundState.Start;

		if (results.GetRoundsCount() == 0)
		{
			BlockAllAbilities();
			StartCoroutine(MasterSpeaks(Locale.T("master_of_magic_line1"), true, () => 
			{   
				EnemyUseAbilities(new string[] {"LaserTarget", "Gallop", "LaserTarget", "ExplodeLance"});
				roundDialog.ShowCountDown();
                
				return;
			}, 15f));
		}
		
		if (results.GetRoundsCount() == 1)
		{
			BlockAllAbilities();
			// An arrow and blocker mark the spot, then only button 0 is unlocked. Continue waits
			// for MagicShield here.
			ShowArrow(new Vector3(-179f, -132f, -40f), 0, new Vector2(50, 50));
			ShowBlocker(new Vector3(-179f, -132f, -40f), new Vector2(60, 60));
			ActivateAbility(0);
			StartCoroutine(MasterSpeaks(Locale.T("master_of_magic_line3"), false, () =>
			{   
				EnemyUseAbilities(new string[] {"StoneArmor"});
				roundDialog.ShowCountDown();
				
				return;
			}, 15f));
		}
		
		if (results.GetRoundsCount() == 2)
		{
			BlockAllAbilities();
			ShowArrow(new Vector3(-60f, -132f, -40f), 0, new Vector2(50, 50));
			ShowBlocker(new Vector3(-60f, -132f, -40f), new Vector2(60, 60));
			// Buttons 2 and 3 are both unlocked, and the wider blocker below spans them. Continue
			// needs both ExplodeLance and Gallop used before it returns true.
			ActivateAbility(2);
			ShowArrow(new Vector3(-1f, -132f, -40f), 0, new Vector2(50, 50));
			ShowBlocker(new Vector3(-30f, -132f, -40f), new Vector2(130, 60));
			ActivateAbility(3);
			StartCoroutine(MasterSpeaks(Locale.T("master_of_magic_line4"), false, () => 
			{
				roundDialog.ShowCountDown();
			}, 15f));
		}

	}

	public override void OnRoundFinished() 
	{
		PerformEndActionForRound();
	}

	/// <summary>
	/// Ends the round on both clones and makes them the new leftKnight and rightKnight, so their
	/// state carries into the next round. It then records both round calculators, copying the
	/// health bottle count into the player's calculator first.
	/// </summary>
	private void CountRound()
	{
		leftKnightBattleCopy.OnEndRound();
		rightKnightBattleCopy.OnEndRound();

		leftKnight = leftKnightBattleCopy;
		rightKnight = rightKnightBattleCopy;
			
		RoundCalculator fromPlayerCalculator = roundDialog.Fighters.GetLeftRoundCalculator();
		fromPlayerCalculator.healthBottlesUsed = roundDialog.GetHealthBottlesUsed();

		results.SetRoundResults(fromPlayerCalculator, roundDialog.Fighters.GetRightRoundCalculator());
	}

	/// <summary>
	/// Sets roundState to End and branches on the recorded round count. After round 0 it unlocks
	/// button 1 and records results inside the speech callback. After round 1 it counts and starts
	/// a new round. After round 2 it counts, restores maxAbilities, then either runs the shop
	/// walkthrough or marks the master defeated.
	/// </summary>
	private void PerformEndActionForRound() 
	{

		roundState = RoundState.End;

		if (results.GetRoundsCount() == 0)
		{
			ShowArrow(new Vector3(-119f, -132f, -40f), 0, new Vector2(50, 50));
			ShowBlocker(new Vector3(-119f, -132f, -40f), new Vector2(60, 60));
			ActivateAbility(1);

			StartCoroutine(MasterSpeaks(Locale.T("master_of_magic_line2"), false, () => 
			{
				leftKnightBattleCopy.OnEndRound();
				rightKnightBattleCopy.OnEndRound();
			
				RoundCalculator fromPlayerCalculator = roundDialog.Fighters.GetLeftRoundCalculator();
				fromPlayerCalculator.healthBottlesUsed = roundDialog.GetHealthBottlesUsed();
				
				results.SetRoundResults(fromPlayerCalculator, roundDialog.Fighters.GetRightRoundCalculator());
			}, 15f));
		}
		else if (results.GetRoundsCount() == 1)
		{	
			CountRound();
			NewRound();
		}
		else if (results.GetRoundsCount() == 2)
		{	
			CountRound();

			Preferences prefs = CD.player.personalSettings.GetPrefs();

			CD.player.knight.maxAbilities = savedAbilitiesCount;

			// The walkthrough runs only while the IsMagicBougthOnce pref is 0 and the player owns
			// MagicShield. The pref is set to 1 before the speeches start, so the walkthrough is
			// shown once.
			if (prefs.GetInt("IsMagicBougthOnce") == 0 && PlayerHasMagicShield())
			{					
				prefs.SetInt("IsMagicBougthOnce", 1);
				
				ShowTopBar(true);

				// The speeches are nested callbacks, so each line plays after the previous one.
				// The defeat prefs are saved and BattleFinished is called only in the innermost
				// callback.
				StartCoroutine(MasterSpeaks(Locale.T("master_of_magic_line5"), false, () => 
				{
					ShowFrame(new Vector2(217f, 60f), new Vector3(92.15f, -3.41f, -40f));
					ShowArrow(new Vector3(10f, -3f, -40f), 90, (Vector2)new Vector3(50, 300));
					StartCoroutine(MasterSpeaks(Locale.T("master_of_magic_line6"), false, () => 
					{
						StartCoroutine(MasterSpeaks(Locale.T("master_of_magic_line5"), false, () => 
						{
							StartCoroutine(MasterSpeaks(Locale.T("master_of_magic_line5"), false, () => 
							{
								ShowFrame(new Vector2(105f, 45f), new Vector3(9.72f, -144.65f, -80f));
								ShowArrow(new Vector3(0f, -145f, -80f), 90, (Vector2)new Vector3(50, 100));
								StartCoroutine(MasterSpeaks(Locale.T("master_of_magic_line7"), false, () => 
								{
									StartCoroutine(MasterSpeaks(Locale.T("master_of_magic_line9"), true, () => 
									{
										prefs.SetInt("IsMasterOfMagicDefeated", 1);
										prefs.SetInt("AllMastersDefeated", 1);
										prefs.Save();
									
										BattleFinished();
									}, 15f));
								}, 15f));
							}, 15f));
						}, 15f));
					}, 15f));
				}, 15f));
			}
			else
			{
				// Without the walkthrough, the same prefs are saved and the battle ends at once.
				prefs.SetInt("IsMasterOfMagicDefeated", 1);
				prefs.SetInt("AllMastersDefeated", 1);
				prefs.Save();

				BattleFinished();
			}
		}
	}

	/// <summary>
	/// Returns true if any entry in the player's ability list has the name MagicShield.
	/// </summary>
	protected bool PlayerHasMagicShield()
	{	
		if(CD.player.abilities.Find(a => a.name == "MagicShield") != null)
		{
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// Records battle statistics, flags the round dialog when one exists, then raises
	/// OnBattleFinished.
	/// </summary>
	protected override void BattleFinished()
	{
		Statistics.Instance.CountBattle(results, rightKnight);
		
		if (roundDialog != null)
		{
			roundDialog.battleFinished = true;
		}		
		RaiseEvent(this, "OnBattleFinished");
	}

	/// <summary>
	/// Checks each tutorial step in turn and returns true at the first condition that matches. Only
	/// the first check runs before allowUseAbilityForTutorial is switched on. The checks for round
	/// count 3 cover the walkthrough: a profile selector local z above -1000 counts as opened and
	/// below -1000 as closed.
	/// </summary>
	public override bool Continue() {
		
		if (results.GetRoundsCount() == 0 && roundState == RoundState.Start && hint == null)
		{
			return true;
		}

		// This is set on every call that gets past the round-0 start check, even when the method
		// then returns false.
		roundDialog.Fighters.allowUseAbilityForTutorial = true;

		if (results.GetRoundsCount() == 0 && roundState == RoundState.End && IsUsedAbility("TimeRevert"))
		{
			return true;
		}
		
		if (results.GetRoundsCount() == 1 && roundState == RoundState.Start && IsUsedAbility("MagicShield"))
		{
			return true;
		}
		
		if (results.GetRoundsCount() == 2 && roundState == RoundState.Start && IsUsedAbility("ExplodeLance") && IsUsedAbility("Gallop"))
		{
			return true;
		}

		// The scene is searched on every call, and the selector may be absent, so each use checks
		// for null.
		ControlDialogProfileSelector cdProfileSelector = FindObjectOfType(typeof(ControlDialogProfileSelector)) as ControlDialogProfileSelector;

		if (cdProfileSelector != null && results.GetRoundsCount() == 3 && roundState == RoundState.End)
		{	
			if (cdProfileSelector.gameObject.transform.localPosition.z > -1000 && profileOpened == false) 
			{
				profileOpened = true;
				return true;
			}
			
		}	

		ControlDialogShopsModal cdShopsMenuModal = FindObjectOfType(typeof(ControlDialogShopsModal)) as ControlDialogShopsModal;

		if (cdShopsMenuModal != null && results.GetRoundsCount() == 3 && roundState == RoundState.End && profileOpened == true && magicShopOpened == false) 
		{
			magicShopOpened = true;
			return true;
		}

		TutorialClickableTarget tutorialClickableTarget = FindObjectOfType(typeof(TutorialClickableTarget)) as TutorialClickableTarget;

		if (magicShopOpened == true && abilityDragged == false && tutorialClickableTarget != null && !dragHintAppears) 
		{
			dragHintAppears = true;
			return true;
		}

		// The clickable target has disappeared after the hint appeared, which is taken as the
		// ability having been dragged.
		if (magicShopOpened == true && abilityDragged == false && dragHintAppears == true && tutorialClickableTarget == null) 
		{
			abilityDragged = true;
			return true;
		}

		if (cdProfileSelector != null && results.GetRoundsCount() == 3 && roundState == RoundState.End)
		{	
			if (cdProfileSelector.gameObject.transform.localPosition.z < -1000 &&
			    	profileOpened == true && 
			    	magicShopOpened == true &&
					profileClosed == false &&
					abilityDragged == true) 
			{
				profileClosed = true;
				return true;
			}
			
		}

		// Unlike the steps above, this last check sets no flag. It keeps returning true once every
		// flag is set and no hint is shown.
		if (cdProfileSelector != null && results.GetRoundsCount() == 3 && roundState == RoundState.End)
		{	
			if (cdProfileSelector.gameObject.transform.localPosition.z < -1000 &&
			    	profileOpened == true && 
			    	magicShopOpened == true &&
					profileClosed == true &&
					hint == null && 
					abilityDragged == true) 
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Disables every toolbar button and hides its amount label. ActivateAbility later re-enables
	/// single buttons but leaves their labels hidden.
	/// </summary>
	private void BlockAllAbilities() 
	{
		foreach(ControlButtonAbility button in roundDialog.Fighters.abilitiesToolbar.abilityButtons)
		{
			button.controlEnabled = false;
			button.amountLabel.gameObject.SetActive(false);
		}
	}

	private void ActivateAbility(int buttonIndex) 
	{
		roundDialog.Fighters.abilitiesToolbar.abilityButtons[buttonIndex].controlEnabled = true;
	}

	/// <summary>
	/// Sends the names to the opponent in array order, so a repeated name is used twice.
	/// </summary>
	private void EnemyUseAbilities(string[] abilities) 
	{
		foreach(string abilityName in abilities)
		{
			roundDialog.Fighters.OnUseAbilityByOpponent(new Ability(abilityName, 1, 1));
		}
	}

	/// <summary>
	/// Searches leftKnight's used abilities by name and returns true on the first match.
	/// </summary>
	private bool IsUsedAbility(string abilityName) 
	{
		foreach(Ability ability in leftKnight.GetUsedAbilities())
		{
			if(ability.name == abilityName)
				return true;
		}
		return false;
	}

}
