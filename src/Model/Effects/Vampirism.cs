using UnityEngine;

namespace Model.Effects {
    /// <summary>
    /// Each hit the vampire lands heals it by half the hit's power, up to the damage it has taken.
    /// </summary>
    public class Vampirism : Effect {

        public override void OnAfterAttack(RoundCalculator calc) {
            if (calc.target == Armor.Type.Count) return;
            knight.AddEffect(new KnightDamage(-Mathf.Min(calc.GetAttackPower() / 2, knight.damage), 1));
        }
    }
}
