/*
 * Carries what effects need to draw themselves: the icon parent, own and rival knight views, a
 * stolen ability and a RevertTime flag.
 */
using UnityEngine;

namespace Model.Effects {
    public class View {
        
        public Transform icons;
        public global::Knight knightView;
        public global::Knight rivalView;
        public Abilities.Ability stealAbility;
        public bool RevertTime;

        public View(Transform icons, global::Knight knightView, global::Knight rivalView) {
            this.icons = icons;
            this.knightView = knightView;
            this.rivalView = rivalView;
        }

    }
}
