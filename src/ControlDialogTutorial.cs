/*
 * Runs a tutorial version of a battle for battles 0 to 4. Init scales the rival's base hit points
 * by battle index and, for battle 4, gives the player a single "Gallop" ability. On the first
 * round of a battle that has a start tutorial, the tutorial is attached to the countdown and the
 * right knight begins in its tutorial attack state. After a first round that has an end tutorial,
 * that tutorial is spawned, and base.OnRoundFinished runs here only through OnTutorialComplete.
 */
using UnityEngine;

using Model;

public class ControlDialogTutorial: ControlDialogBattle
{	
	public TutorialBase[] startTutorials;
	public TutorialBase[] endTutorials;
	
	public override void Init (Model.Knight leftKnight, Model.Knight rightKnight, Background background, int tournamentLevel, int battleIndex) {
		// The factor grows by 0.07 per battle: 0.15 at battle 0 and 0.43 at battle 4.
		rightKnight.SetBaseHitPointsKoef(0.07f*battleIndex + 0.15f);
		
		if (battleIndex == 4) {
			leftKnight = PrepareTutorialAbilities(leftKnight);
		}
		
		base.Init (leftKnight, rightKnight, background, tournamentLevel, battleIndex);
	}
	
	protected static Model.Knight PrepareTutorialAbilities(Model.Knight leftKnight) {
		var abilities = new Model.Abilities(CD.player.career, new string[]{"Gallop"});
		leftKnight.SetAbilities(abilities);
		return leftKnight;
	}
	
	protected override void ShowRoundDialog() {				
		MusicPlay();
        
        roundDialog = (ControlDialogRound)roundPrefab.CreateInstance(gameObject);
		leftKnightBattleCopy = leftKnight.Clone();
        rightKnightBattleCopy = rightKnight.Clone();
		
		var strategyRight = new StrategyKnightPlayerTarget(weatherEffect.Weather);
		var strategyLeft = GetStrategy();
		
		// The index guard and the rounds-count check limit this to the first round of battles 0 to
		// 4 that have a start tutorial assigned.
		if (battleIndex < 5 && startTutorials[battleIndex] != null && results.GetRoundsCount() == 0) {
			roundDialog.countdownTutorial = startTutorials[battleIndex].gameObject;
			strategyRight.initialState = new Knight.States(strategyRight.StateTutorialAttack);
		}
		
		strategyLeft.initialState = new Knight.States(strategyLeft.StateWaitingForStart);
        roundDialog.Init(leftKnightBattleCopy, rightKnightBattleCopy, career, false, strategyRight, strategyLeft, false);
        roundDialog.ShowCountDown();
	}
	
	public override void OnRoundFinished () {
		if (battleIndex < 5 && endTutorials[battleIndex] != null && results.GetRoundsCount() == 0) {
			var tutorial = (TutorialBase)Instantiate(endTutorials[battleIndex]);
			tutorial.transform.parent = transform;
			tutorial.notificationObject = gameObject;
		} else {
			if (battleIndex == 4) {
				// Once battle 4 finishes a round without an end tutorial, the tutorial "Gallop"
				// ability is cleared from both the battle copy and the original knight.
				var abilities = new Model.Abilities(CD.player.career, new string[0]{});
				leftKnightBattleCopy.SetAbilities(abilities);
				leftKnight.SetAbilities(abilities);
			}
			
			base.OnRoundFinished();
		}
	}
	
	protected void OnTutorialComplete () {
		base.OnRoundFinished();
	}
	
	protected StrategyKnight GetStrategy() {
		// Battles 0 and 2, and any index outside 0 to 4, use 1f; battles 1, 3 and 4 use 0f.
		switch(battleIndex) {
			case 0:	default: return new StrategyKnightAIPredefinedShieldHitter(1f);
			case 1:	return new StrategyKnightAIPredefinedShieldHitter(0f);
			case 2:	return new StrategyKnightAIPredefinedShieldHitter(1f);
			case 3:	return new StrategyKnightAIPredefinedShieldHitter(0f);
			case 4:	return new StrategyKnightAIPredefinedShieldHitter(0f);
		}
	}
	
}

/// <summary>
/// Starts battle 0 of a level 1 tournament on Start, using two level-1 "normal" knights with no
/// abilities.
/// </summary>
public class ControlDialogTutorialUnitTest: ControlDialogTutorial
{
	public override void Start () {
		base.Start();
		
		var background = new Background("normal", new Weather());
		
		var leftKnight = new Model.Knight("normal", 1);
        var rightKnight = new Model.Knight("normal", 1);
		
		leftKnight.SetAbilities(new string[]{});
        rightKnight.SetAbilities(new string[]{});

		Init(leftKnight, rightKnight, background, 1, 0);
	}
}
