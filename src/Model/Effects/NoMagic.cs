using UnityEngine;

namespace Model.Effects {
    /// <summary>
    /// Forbids the rival any ability for the rest of the round.
    /// </summary>
    public class NoMagic : WeakDefensiveEffect {

        public override void ShowIcon(View view, GameObject prefab) {
            view.rivalView.knight.BlockAbilitiesUsage();
        }
    }
}
