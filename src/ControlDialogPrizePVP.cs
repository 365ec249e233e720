/*
 * PvP version that runs the base prize setup, hides the price display and calls SetFirstPvpWin
 * whatever the outcome.
 */
using UnityEngine;
using Model;
using Model.Statistic;

public class ControlDialogPrizePVP : ControlDialogPrize {

 	public void InitPVP(TournamentResultsPVP results, Achievement[] achievements) {
        base.Init(results, achievements);
		prize.gameObject.SetActiveRecursively(false);

        CD.player.personalSettings.SetFirstPvpWin();
	}
}
