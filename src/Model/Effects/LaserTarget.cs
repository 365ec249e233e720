using UnityEngine;

namespace Model.Effects {
    /// <summary>
    /// The laser guides the lance past the rival's shield: a hit on the shield strikes the chest.
    /// </summary>
    public class LaserTarget : AttackingEffect {

        public override void OnAttack(RoundCalculator calc) {
            if (calc.target == Armor.Type.Shield) calc.target = Armor.Type.Chest;
        }

        public override void ShowIcon(View view, GameObject prefab) {
            view.knightView.EffectLaserTarget();
        }
    }
}
