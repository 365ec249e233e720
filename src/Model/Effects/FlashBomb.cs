using UnityEngine;

namespace Model.Effects {
    /// <summary>
    /// Blinds the rival: its lance misses this knight for the round.
    /// </summary>
    public class FlashBomb : DefensiveEffect {

        public override void OnDefence(RoundCalculator calc) {
            calc.miss = true;
        }

        public override void ShowIcon(View view, GameObject prefab) {
            view.rivalView.EffectFlashBomb();
        }
    }
}
