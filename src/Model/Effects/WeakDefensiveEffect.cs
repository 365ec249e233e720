/*
 * Effect scored as half defensive: GetDefensiveMark returns 0.5.
 */
namespace Model.Effects {

    public abstract class WeakDefensiveEffect : Effect {

        public override float GetDefensiveMark(Environment env) {
            return 0.5f;
        }
    }
}
