/*
 * Runs a two-step life bar and armor tutorial. The first hint advances after delay seconds or when
 * it is closed. The second hint circles the current target and waits to be closed. The tutorial is
 * then marked shown and the notification object is told it has finished.
 */
using System.Collections;
using UnityEngine;

public class TutorialLifeBarAndArmor : TutorialBase
{
    public GameObject circle;

    public override void Start()
    {
        base.Start();
        circle.SetActiveRecursively(false);
        StartCoroutine(Wizard(new[]
        {
            new TutorialWizard(TutorialYourHits),
            new TutorialWizard(TutorialYourArmor),
            new TutorialWizard(TutorialPart2Complete)
        }));
    }

    protected IEnumerator TutorialYourHits()
    {
        yield return StartCoroutine(ShowTutorialIndexed(0, 140, -200));
    }

    protected IEnumerator TutorialYourArmor()
    {
        // With skipByClick set, the delay timeout no longer applies and the hint receives the
        // setting too, so only closing the hint ends this step.
        skipByClick = true;

        ShowMessage(180, -200, tutorKeys[1]);
        // Uses the currentTarget set by the ShowMessage call above.
        currentTarget.HideFrame();
        circle.SetActiveRecursively(true);
        Vector3 pos = currentTarget.transform.position;
        circle.transform.position = new Vector3(pos.x, pos.y, circle.transform.position.z);
        waitingForConfirmation = true;
        yield return StartCoroutine(StartTutorPart(() => IsWaitingForConfirmation()));
    }

    protected IEnumerator TutorialPart2Complete()
    {
        HideFrame();
        circle.SetActiveRecursively(false);
        ShowMessage(string.Empty);
        notificationObject.SendMessage("OnTutorialComplete");
        yield return 0;
    }
}
