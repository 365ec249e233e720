/*
 * Stores tab 5 for the armor shop modal, then shows the first key's hint and waits until its
 * target is used. The final step marks all keys shown and destroys the tutorial.
 */
using System.Collections;

public class TutorialArmorShop : TutorialBase
{
    public override void Start()
    {
        base.Start();
        StartCoroutine(Wizard(new[]
        {
            new TutorialWizard(TutorialArmorRoutine),
            new TutorialWizard(TutorialComplete)
        }));
    }

    protected IEnumerator TutorialArmorRoutine()
    {
        ControlDialogArmorShopModal.SaveTab(5);
        yield return StartCoroutine(ShowTutorialIndexed(0, -150, 150, () => !targetObjects[tutorKeys[0]].IsUsed()));
    }
}
