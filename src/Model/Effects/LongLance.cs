using UnityEngine;

namespace Model.Effects {
    /// <summary>
    /// The lance grows by a third and its hit by 30% on the struck piece.
    /// </summary>
    public class LongLance : AttackingEffect {

        public override void OnAfterAttack(RoundCalculator calc) {
            if (calc.target != Armor.Type.Count) calc.AddDamage(calc.target, 0.3f);
        }

        public override void ShowIcon(View view, GameObject prefab) {
            view.knightView.EffectLongLance();
        }
    }
}
