using UnityEngine;

namespace Model.Effects {
    /// <summary>
    /// The ninja vanishes in smoke, and its unseen hit strikes as a critical.
    /// </summary>
    public class Invisible : AttackingEffect {

        public override void OnAttack(RoundCalculator calc) {
            calc.critical *= 1.5f;
        }

        public override void ShowIcon(View view, GameObject prefab) {
            view.knightView.EffectSmokeBomb();
        }
    }
}
