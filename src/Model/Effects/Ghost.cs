using UnityEngine;

namespace Model.Effects {
    /// <summary>
    /// The knight turns to a ghost: no lance hits it, and its own lance passes through the rival.
    /// </summary>
    public class Ghost : DefensiveEffect {

        public override void OnAttack(RoundCalculator calc) {
            calc.miss = true;
        }

        public override void OnDefence(RoundCalculator calc) {
            calc.miss = true;
        }

        public override void ShowIcon(View view, GameObject prefab) {
            view.knightView.EffectGhost();
        }
    }
}
