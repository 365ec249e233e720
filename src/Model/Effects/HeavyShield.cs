using UnityEngine;

namespace Model.Effects {
    /// <summary>
    /// Weighs the rival's shield down: it sinks to the legs and cannot be moved for the round.
    /// </summary>
    public class HeavyShield : WeakAttackingEffect {

        public override void ShowIcon(View view, GameObject prefab) {
            view.rivalView.EffectHeavyShield();
        }
    }
}
