using UnityEngine;

namespace Model.Effects {
    /// <summary>
    /// The vampire moves lance and shield ten times faster than its rival.
    /// </summary>
    public class VampireSpeed : Effect {

        public override void ShowIcon(View view, GameObject prefab) {
            view.knightView.EffectVamipreSpeed();
            view.rivalView.EffectVamipreSpeedEnemy();
        }
    }
}
