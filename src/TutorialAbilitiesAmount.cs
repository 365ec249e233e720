/*
 * Shows step 0 at posX1, posY1 with click-skip off and everything blocked. The check holds while
 * the first key's target exists and is unused, and is false when the target is missing.
 */
using UnityEngine;
using System.Collections;

public class TutorialAbilitiesAmount: TutorialBase
{
	public int posX1;
	public int posY1;
	
	public override void Start() {
		base.Start();

		StartCoroutine(Wizard(TutorialBuy, TutorialComplete));
	}
	
	protected IEnumerator TutorialBuy() {
		
		skipByClick = false;
		blockAll = true;
		isStaticPosition = false;
		yield return StartCoroutine(
			ShowTutorialIndexed(0, posX1, posY1, () => {
				return targetObjects.ContainsKey(tutorKeys[0]) && targetObjects[tutorKeys[0]] != null ? !targetObjects[tutorKeys[0]].IsUsed() : false;
			})
		);
	}
	
}
