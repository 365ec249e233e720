using UnityEngine;

namespace Model.Effects {
    /// <summary>
    /// Turns time back: the battle dialog replays the round (View.RevertTime). The AI counts it as a
    /// defence only once the attack point is crossed.
    /// </summary>
    public class TimeRevert : Effect {

        public override void ShowOverheadIcon(View view, GameObject prefab) {
            GameObject instant = (GameObject)UnityEngine.Object.Instantiate(prefab);
            view.knightView.EffectTimeRevert(instant.transform);
            view.RevertTime = true;
        }

        public override float GetDefensiveMark(Environment env) {
            return env.round.IsAttackPointCrossed() ? 1 : 0;
        }
    }
}
