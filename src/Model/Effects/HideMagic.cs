using UnityEngine;

namespace Model.Effects {
    /// <summary>
    /// Hides this knight's effect icons from the rival for the round.
    /// </summary>
    public class HideMagic : Effect {

        public override void ShowIcon(View view, GameObject prefab) {
            view.knightView.EffectHideMagic();
        }
    }
}
