/*
 * Marks the battle tutorial as shown, then shows step 0 at 220, 30 with a check on the left
 * knight's first ability amount. TutorialPart1Complete follows, and on destroy the round resumes
 * the fight.
 */
using UnityEngine;
using System.Collections;

public class TutorialAbilities: TutorialBase
{
	public override void Start() {
		base.Start();
		TutorialManager.SetBattleTutorialShown();
		StartCoroutine(Wizard(TutorialAbilitiesRoutine, TutorialPart1Complete));
	}
	
	protected IEnumerator TutorialAbilitiesRoutine() {
		yield return StartCoroutine(
			ShowTutorialIndexed(0, 220, 30, () => {
				return 
					fighters.GetLeftKnight().knight.GetAbilities()[0].amount != 0;
			})
		);
	}
	
	void OnDestroy() {
		round.OnStartFightAfterTutorial();
	}
}
