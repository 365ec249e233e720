using UnityEngine;

namespace Model.Effects {
    /// <summary>
    /// Draws the rival's lance to this knight's shield: while the shield stands, every hit lands on it.
    /// </summary>
    public class Magnet : DefensiveEffect {

        public override void OnDefence(RoundCalculator calc) {
            if (calc.target != Armor.Type.Count && !knight.isArmorRemoved(Armor.Type.Shield)) calc.target = Armor.Type.Shield;
        }

        public override void ShowIcon(View view, GameObject prefab) {
            view.knightView.EffectMagnet();
            view.rivalView.EffectMagnetEnemy();
        }
    }
}
