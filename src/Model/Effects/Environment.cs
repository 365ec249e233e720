/*
 * Bundles the two knight views and the fighters dialog that effects receive when computing their
 * defensive, offensive and repair marks.
 */
namespace Model.Effects {

    public class Environment {
        public global::Knight knightView;
        public global::Knight rivalView;
        public ControlDialogFighters round;

        public Environment(global::Knight knightView, global::Knight rivalView, ControlDialogFighters round) {
            this.knightView = knightView;
            this.rivalView = rivalView;
            this.round = round;
        }
    }

}
