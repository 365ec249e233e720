/*
 * Offensive effect scored at half weight: mark 0.5 instead of 1.
 */
namespace Model.Effects {

    public class WeakAttackingEffect : AttackingEffect {

        public override float GetOffensiveMark(Environment env) {
            return 0.5f;
        }

    }
}
