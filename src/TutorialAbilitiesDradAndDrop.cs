/*
 * Runs a three-step tutorial. It first lights a flash and waits until the first key's target is
 * used, then frames the second key's target with a hint until that hint is closed, then marks all
 * keys shown and removes itself. Here hints follow their targets, because the drag step clears
 * isStaticPosition.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TutorialAbilitiesDradAndDrop : TutorialBase
{
    public int posX1;
    public int posY1;
    public GameObject flash;

    public override void Start()
    {
        base.Start();
        StartCoroutine(Wizard(new[]
        {
            new TutorialWizard(TutorialDrag),
            new TutorialWizard(TutorialSort),
            new TutorialWizard(TutorialComplete)
        }));
    }

    protected IEnumerator TutorialSort()
    {
        // With skipByClick set, the delay timeout no longer ends the wait. Only closing the hint
        // ends the framing step.
        skipByClick = true;
        blockAll = false;
        if (tutorKeys.Length <= 1)
        {
            Debug.LogError("TODO ALEX");
            yield break;
        }
        ShowMessage(0, 100, tutorKeys[1]);
        flash.SetActive(false);
        yield return StartCoroutine(ShowFrame(tutorKeys[1]));
    }

    protected IEnumerator TutorialDrag()
    {
        isStaticPosition = false;

        flash.SetActive(true);
        yield return StartCoroutine(ShowTutorialIndexed(0, posX1, posY1, () =>
                                                                         {
                                                                             // If the target is missing or null, the wait ends at
                                                                             // once instead of stalling the step.
                                                                             if (!targetObjects.ContainsKey(tutorKeys[0])) return false;
                                                                             return targetObjects[tutorKeys[0]] != null ? !targetObjects[tutorKeys[0]].IsUsed() : false;
                                                                         }));
    }

}
