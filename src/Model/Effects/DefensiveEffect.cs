/*
 * Base for effects scored as fully defensive: GetDefensiveMark returns 1.
 */
namespace Model.Effects {

    public abstract class DefensiveEffect : Effect {

        public override float GetDefensiveMark(Environment env) {
            return 1;
        }
    }
}
