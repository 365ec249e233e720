/*
 * Base for effects scored as fully offensive: GetOffensiveMark returns 1.
 */
namespace Model.Effects {
    public abstract class AttackingEffect : Effect {

        public override float GetOffensiveMark(Environment env) {
            return 1;
        }

    }
}
