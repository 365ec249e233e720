using UnityEngine;

namespace Model.Effects {
    /// <summary>
    /// The horse gallops half again as fast, and the charge adds half a hit to the struck piece.
    /// </summary>
    public class Gallop : AttackingEffect {

        public override void StartEffect() {
            knight.horseSpeed += 0.5f;
        }

        public override void StopEffect() {
            knight.horseSpeed -= 0.5f;
        }

        public override void OnAfterAttack(RoundCalculator calc) {
            if (calc.target != Armor.Type.Count) calc.AddDamage(calc.target, 0.5f);
        }

        public override void ShowIcon(View view, GameObject prefab) {
            view.knightView.EffectDust();
        }
    }
}
