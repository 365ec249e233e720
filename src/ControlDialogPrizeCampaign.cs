/*
 * Campaign version of the prize dialog. On Start it trims the prize grid to the columns it needs,
 * and after a win it starts the shine paths one second after the prize is shown.
 */
using UnityEngine;

public class ControlDialogPrizeCampaign : ControlDialogPrize {
    public LayoutGrid prizeField;

    public MovingOnPathTween[] shines;

    public override void Start() {
        base.Start();
        UpdatePrizeField();
    }

    void UpdatePrizeField() {
        // One column is dropped for a missing ability prize and one for a zero-crystal prize
        // before the grid refreshes; with an ability, the grid is recentred to x 0.
        if(abilityButton.ability != null && abilityButton.ability.name != string.Empty) {
            abilityButton.gameObject.SetActiveRecursively(true);
            prizeField.transform.localPosition = new Vector3(0, prizeField.transform.localPosition.y, prizeField.transform.localPosition.z);
        } else {
            prizeField.columnCount--;
        }
        if(prize.price.crystals == 0) {
            prizeField.columnCount--;
        }
        prizeField.Refresh();
    }

    protected override void ShowPrize() {
        base.ShowPrize();
        if(won) {
            StartCoroutine(StartShineWin());
        }
    }

    System.Collections.IEnumerator StartShineWin() {
        yield return new UnityEngine.WaitForSeconds(1);
        foreach(MovingOnPathTween shine in shines) {
            shine.MoveOnPath();
        }
    }
}
