/*
 * Stores a tab choice for the shop modal, then shows the first key's hint. It waits until that
 * key's target reports used, then marks the tutorial shown and removes it.
 */
using System.Collections;

public class TutorialAmuletShop : TutorialBase
{
    public override void Start()
    {
        base.Start();
        StartCoroutine(Wizard(new[]
        {
            new TutorialWizard(TutorialAmuletRoutine),
            new TutorialWizard(TutorialComplete)
        }));
    }

    protected IEnumerator TutorialAmuletRoutine()
    {
        DialogServerShopModal.SaveTab(TopMenuMODE.Buff, 1);
        yield return StartCoroutine(ShowTutorialIndexed(0, -150, 100, () => !targetObjects[tutorKeys[0]].IsUsed()));
    }
}
