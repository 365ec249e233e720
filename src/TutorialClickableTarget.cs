/*
 * Runs a single-target click tutorial. It shows the hint for the key at defaultTutorIndex at posX,
 * posY, waits until that target is used, then completes. Subclasses override TutorialBegin to
 * adjust the target first.
 */
using System.Collections;
using UnityEngine;

public class TutorialClickableTarget : TutorialBase
{
    public int defaultTutorIndex; //tutorKey index in array
    public int posX; //message position
    public int posY;

    public override void Start()
    {
        base.Start();
        // A missing target only logs a warning, and the wait then ends at once.
        if (!targetObjects.ContainsKey(tutorKeys[defaultTutorIndex]) || targetObjects[tutorKeys[defaultTutorIndex]] == null)
        {
            Debug.LogWarning("TutorialClickableTarget: cant find target for tutorial: " + tutorKeys[defaultTutorIndex]);
        }
        StartCoroutine(Wizard(new[]
                                 {
                                     new TutorialWizard(TutorialBegin),
                                     new TutorialWizard(TutorialComplete)
                                 }));
    }

    protected virtual IEnumerator TutorialBegin()
    {
        // The hint's post action calls RaiseEvent when a handler is set. The predicate keeps the
        // step alive while the target exists and is unused.
        yield return StartCoroutine(ShowTutorialIndexedWithPostAction(defaultTutorIndex, posX, posY, () =>
        {
            //raise parent handler to swap item
            if (handler != null) RaiseEvent();
        },
          () =>
          {
              if (!targetObjects.ContainsKey(tutorKeys[defaultTutorIndex])) return false;
              return targetObjects[tutorKeys[defaultTutorIndex]] != null ? !targetObjects[tutorKeys[defaultTutorIndex]].IsUsed() : false;
          })); //wait for item clicked
    }
}
