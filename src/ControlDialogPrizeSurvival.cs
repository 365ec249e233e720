/*
 * Survival version that runs the base setup, then shows the health bonus as a whole percent, e.g.
 * 0.25 as +25%.
 */
using UnityEngine;
using Model;
using Model.Statistic;

public class ControlDialogPrizeSurvival : ControlDialogPrize {
    public SpriteLabel healthBonus;

    public void InitSurvival(TournamentResultsSurvival results, Achievement[] achievements, float health) {
        base.Init(results, achievements);
        this.healthBonus.Text = "+" + results.GetHealth().ToString("P0");
        ShowStars(results.tournament.GetStars(), 0);
    }
}
