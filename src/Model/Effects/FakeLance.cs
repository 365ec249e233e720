using UnityEngine;

namespace Model.Effects {
    /// <summary>
    /// A fake lance mirrors the real one to mislead the rival, and vanishes when the real one
    /// strikes.
    /// </summary>
    public class FakeLance : Effect {
        private bool struck;

        public override void OnAfterAttack(RoundCalculator calc) {
            struck = true;
        }

        public override void ShowIcon(View view, GameObject prefab) {
            view.knightView.EffectFakeLance();
        }

        public override void CreateView(View view) {
            base.CreateView(view);
            if (struck) {
                view.knightView.EffectFakeLanceHide();
                struck = false;
            }
        }
    }
}
