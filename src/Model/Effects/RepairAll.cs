using UnityEngine;

namespace Model.Effects {
    /// <summary>
    /// Clears the damage of every armour piece. Removed pieces stay removed. The AI repairs once a
    /// piece is at least half worn.
    /// </summary>
    public class RepairAll : Effect {

        public override Effect CombineWith(Effect effect) {
            if (effect is Damage) {
                ((Damage)effect).amount = 0;
            }
            return effect;
        }

        public override void ShowOverheadIcon(View view, GameObject prefab) {
            GameObject instant = (GameObject)UnityEngine.Object.Instantiate(prefab);
            view.knightView.EffectRepair(instant.transform, view.knightView == view.knightView.round.GetRightKnight());
        }

        public override float GetRepairMark(Environment env) {
            BattleKnight k = env.knightView.knight;
            float mark = 0;
            foreach (Damage d in k.GetEffects<Damage>()) {
                float hp = k.GetArmorHitPoints(d.armor);
                if (hp > 0) mark = Mathf.Max(mark, d.amount / hp);
            }
            return mark < 0.5f ? 0 : mark;
        }
    }
}
