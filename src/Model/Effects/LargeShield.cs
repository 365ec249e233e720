using UnityEngine;

namespace Model.Effects {
    /// <summary>
    /// The enlarged shield covers the body: while it stands, hits on anything but the helm land on
    /// it, unless the rival's lance is laser-guided.
    /// </summary>
    public class LargeShield : DefensiveEffect {

        public override void OnDefence(RoundCalculator calc) {
            if (calc.target == Armor.Type.Count || calc.target == Armor.Type.Helm || knight.isArmorRemoved(Armor.Type.Shield)) return;
            if (calc.attacker.GetEffects<LaserTarget>().Length == 0) calc.target = Armor.Type.Shield;
        }

        public override void ShowIcon(View view, GameObject prefab) {
            view.knightView.EffectBigShield();
        }
    }
}
