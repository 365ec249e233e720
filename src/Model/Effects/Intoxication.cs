using UnityEngine;

namespace Model.Effects {
    /// <summary>
    /// Intoxicates the rival: its lance hand is thrown 10 degrees off.
    /// </summary>
    public class Intoxication : WeakDefensiveEffect {

        public override void ShowIcon(View view, GameObject prefab) {
            view.rivalView.EffectDisplaceRightHand(10f, true);
        }
    }
}
