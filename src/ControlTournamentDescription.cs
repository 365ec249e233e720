/*
 * Shows the tournament name and a countdown to its end, and raises the static updateInfo event
 * once the end has passed. StartClock fills the name labels and moves the rules button beside the
 * name. For a tournament object it has not seen before, it sets endTime from tournamentEndsInSec
 * and restarts the clock coroutine. The clock redraws every 3 s until one minute before the end.
 * After that it blanks the labels and checks every 10 s, firing updateInfo on each check at or
 * after endTime, until three minutes past the end.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using static Lobby;

public class ControlTournamentDescription : MonoBehaviour {

	public delegate void OnFullUpdate();
	public static event OnFullUpdate updateInfo;

  public SpriteLabel name;
  public SpriteLabel nameShadow;
  private DateTime endTime;
  public SpriteLabel clockText;
  public SpriteLabel timeLeftText;
  public UIButton rulesButton;
  private Lobby.Tournament savedTournament = null;

  public void StartClock(Lobby.Tournament tournament) {
    if (name != null && nameShadow != null) {
      name.Text = string.Empty;
      nameShadow.Text = string.Empty;
    }
    if (tournament == null || tournament.description == null) {
      return;
    }
    if (name != null && nameShadow != null) {
      name.Text = tournament.description.name;
      nameShadow.Text = name.Text;
    }
    if (rulesButton) {
      // Places the rules button 140 units left of the name text's right edge, keeping its y and z.
      rulesButton.transform.localPosition = new Vector3(name.spriteText.BottomRight.x - 140, rulesButton.transform.localPosition.y, rulesButton.transform.localPosition.z);  
    }
    // A reference comparison, so passing the same object again keeps the running clock and
    // endTime.
    if (savedTournament != tournament) {
      savedTournament = tournament;
      TimeSpan timeLeftToFinish = TimeSpan.FromSeconds(tournament.description.tournamentEndsInSec);
      endTime = DateTime.Now + timeLeftToFinish;
      // Stops the previous countdown so two clocks never write the labels at once.
      StopAllCoroutines();
      StartCoroutine(TournamentClock());
    }
  }

  IEnumerator TournamentClock() {
    DateTime realEnd = endTime.AddMinutes(3);
    while (DateTime.Now < realEnd) {
      DateTime now = DateTime.Now;
      // With an end at 12:00, the view updates until 11:59, is blank from then on, and fires
      // updateInfo on each check from 12:00 to 12:03.
      if (now < endTime.AddMinutes(-1)) {
        ClockUpdateView();
        yield return new WaitForSeconds(3f);
      } else {
        clockText.Text = string.Empty;
        timeLeftText.Text = string.Empty;
        if (now >= endTime) {
          if (updateInfo != null) {
						Debug.Log("Updating info");
						updateInfo();
          }
        }
        yield return new WaitForSeconds(10f);
      }
    }
  }

  void ClockUpdateView() {
    timeLeftText.Text = Locale.T("tournament_time_before_finish");
    TimeSpan timeLeftToFinish = endTime - DateTime.Now;
    string left = string.Empty;
    left += timeLeftToFinish.Days != 0 ? string.Format("{0:0}" + Locale.T("days_as_d") + " ", timeLeftToFinish.Days) : string.Empty;
    // Hours always show when days are non-zero, and minutes only when days are zero; 1 day 2 h 30
    // min gives "1d 2h " and 5 min gives "5m ", using the localized suffixes.
    left += timeLeftToFinish.Days != 0 || (timeLeftToFinish.Days == 0 && timeLeftToFinish.Hours != 0) ?
      string.Format("{0:0}" + Locale.T("hours_as_h") + " ", timeLeftToFinish.Hours) : string.Empty;
    left += timeLeftToFinish.Days == 0 && timeLeftToFinish.Minutes != 0 ?
      string.Format("{0:0}" + Locale.T("minutes_as_m") + " ", timeLeftToFinish.Minutes) : string.Empty;

    clockText.Text = left;
  }
}
