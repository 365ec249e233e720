using UnityEngine;

namespace Model.Effects {
    /// <summary>
    /// Mirrors the rival's lance about the middle of its range.
    /// </summary>
    public class Mirror : Effect {

        public override void ShowIcon(View view, GameObject prefab) {
            view.rivalView.EffectInverseLance();
        }
    }
}
