/*
 * Computes hits only for the left knight's weapon and reports each one to the match. Hits from the
 * other weapon return null here and arrive instead through OnHitReceived. The report carries the
 * armor name, a left flag of false, and the saved calculator, attacker effects and defender state.
 */
using Model;

public class ControlDialogFightersPVP : ControlDialogFightersMultiplayerHandler {

    public override RoundCalculator CalculateHitResult(Armor armor, Weapon weapon)
    {
        if (weapon.GetKnight() != leftKnight) {
            return null;
        }
        RoundCalculator result = base.CalculateHitResult(armor, weapon);
        if (result == null) {
            return null;
        }

        bool left = true;
        RoundCalculator leftCalculator = GetLeftRoundCalculator();
        Match.Instance.RoundState.Hit(armor.name, !left, leftCalculator.Save(), leftCalculator.attacker.SaveEffectsAffectingAttacker(), leftCalculator.defender.Save());
        return result;
    }
}
