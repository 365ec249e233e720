/*
 * Shows the title and bonus-prize flags after a tournament result. Start hides both movers, then
 * the ShowFlags coroutine fills the title icon and caption and the bonus price, waits just under a
 * second, activates the movers and animates them with iTween. When there is both a bonus and a
 * title, the two flags stack: the bonus rises to local y 70 and the title to 170. When only one is
 * present, that flag alone rises to 170. OnSelectTitle reads the title that ShowFlags stored, so
 * it relies on ShowFlags having run with a title first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ControlFlagMover : MonoBehaviour {
  public GameObject bonusMover;
  public Price bonus;

  public GameObject titleMover;
  public GameObject titleObj;
  public ISpriteLabel titleName;
  private Model.Title title;

  void Start() {
    titleMover.SetActiveRecursively(false);
    bonusMover.SetActiveRecursively(false);
  }

  private void OnSelectTitle() {
    CD.OnProfile();

    ControlDialogProfileSelector selector =
      (ControlDialogProfileSelector)FindObjectOfType(typeof(ControlDialogProfileSelector));

    if (selector != null) {
      // Saves the titles tab by the stored title's rarity before the selector is asked to show
      // titles.
      ControlDialogTitles.SaveTab(title.rarity);

      // Calls the selector's method by name through Unity's Invoke with zero delay rather than as
      // a direct call.
      selector.Invoke("OnSelectTitleFromFlag", 0.0f);
      // Moves the selector 10 units along negative z from where it was.
      selector.transform.localPosition = selector.transform.localPosition + new Vector3(0, 0, -10);
    }
  }

  public IEnumerator ShowFlags(Model.ITournamentResults results) {
    if (results.GetTitle() != null) {
      titleObj.SetActiveRecursively(true);
      GameObject icon = TitleItemButton.LoadTittle(results.GetTitle().icon, results.GetTitle().isAccessible);
      titleName.Text = results.GetTitle().caption;
      title = results.GetTitle();
      // Any result that carries a title also records the first PvP win in personal settings.
      CD.player.personalSettings.SetFirstPvpWin();
      if (icon != null) {
        // The loaded icon is scaled to 1.5 on every axis before it is parented under titleObj.
        icon.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
        Utils.SetParent(icon.transform, titleObj.transform);
      }
    } else {
      titleObj.SetActiveRecursively(false);
    }
    int goldBonus = results.GetBonusPrize().gold;
    int crystalBonus = results.GetBonusPrize().crystals;
    bonus.SetPrice(goldBonus, crystalBonus);
    // Both movers stay inactive for 0.99 s after the prices are set, then appear together.
    yield return new WaitForSeconds(0.99f);
    titleMover.SetActiveRecursively(true);
    bonusMover.SetActiveRecursively(true);

    if (goldBonus != 0 || crystalBonus != 0) {
      if (results.GetTitle() != null) {
        iTween.MoveTo(bonusMover, iTween.Hash("y", 70, "time", 1.5f, "islocal", true, "delay", 0.5f));
        iTween.PunchRotation(bonusMover, iTween.Hash("z", -25, "time", 15, "easeType", iTween.EaseType.linear, "loopType", iTween.LoopType.none));

        // The title fades in from alpha 0 over 0.05 s.
        iTween.FadeFrom(titleMover, 0.0f, 0.05f);
        iTween.MoveTo(titleMover, iTween.Hash("y", 170, "time", 1.5f, "islocal", true));
        iTween.PunchRotation(titleMover, iTween.Hash("z", -25, "time", 15, "easeType", iTween.EaseType.linear, "loopType", iTween.LoopType.none));
        // Ends the coroutine here so the single-flag branch below does not also move bonusMover to
        // y 170.
        yield break;
      }
    }
    // A bonus of gold 0 and crystals 0 counts as no bonus, so only the title flag rises.
    if (goldBonus != 0 || crystalBonus != 0) {
      iTween.MoveTo(bonusMover, iTween.Hash("y", 170, "time", 1.5f, "islocal", true));
      iTween.PunchRotation(bonusMover, iTween.Hash("z", -25, "time", 15, "easeType", iTween.EaseType.linear, "loopType", iTween.LoopType.none));
    } else if (results.GetTitle() != null) {
      iTween.MoveTo(titleMover, iTween.Hash("y", 170, "time", 1.5f, "islocal", true));
      iTween.PunchRotation(titleMover, iTween.Hash("z", -25, "time", 15, "easeType", iTween.EaseType.linear, "loopType", iTween.LoopType.none));
    }
  }
}
