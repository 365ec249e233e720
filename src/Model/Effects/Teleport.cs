using UnityEngine;

namespace Model.Effects {
    /// <summary>
    /// The ninja's next move jumps to striking distance of the rival (Knight.Move reads
    /// applyTeleport).
    /// </summary>
    public class Teleport : Effect {

        public override void Init(BattleKnight knight) {
            base.Init(knight);
            knight.applyTeleport = true;
        }

        public override void ShowIcon(View view, GameObject prefab) {
            view.knightView.EffectTeleport();
        }
    }
}
