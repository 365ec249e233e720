using UnityEngine;

namespace Model.Effects {
    /// <summary>
    /// Takes one usable ability from the rival. The battle dialog moves it onto this knight's
    /// toolbar through View.stealAbility.
    /// </summary>
    public class Steal : WeakDefensiveEffect {

        public override void ShowOverheadIcon(View view, GameObject prefab) {
            view.stealAbility = view.rivalView.knight.StoleAbility();
            if (view.stealAbility == null) {
                base.ShowOverheadIcon(view, prefab);
                return;
            }
            GameObject instant = (GameObject)UnityEngine.Object.Instantiate(prefab);
            view.knightView.EffectSteal(instant.transform);
        }
    }
}
