/*
 * Shows the first key's hint and waits until its target is used, then completes. The offsets apply
 * only when isStaticPosition is cleared; otherwise the hint sits at the bottom bar.
 */
using System.Collections;

public class TutorialAbilitiesShop : TutorialBase
{
    public override void Start()
    {
        base.Start();
        StartCoroutine(Wizard(new[]
        {
            new TutorialWizard(TutorialAbilitiesRoutine),
            new TutorialWizard(TutorialComplete)
        }));
    }

    protected IEnumerator TutorialAbilitiesRoutine()
    {
        yield return StartCoroutine(ShowTutorialIndexed(0, -100, 80, () => !targetObjects[tutorKeys[0]].IsUsed()));
    }
}
