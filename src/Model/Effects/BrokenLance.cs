namespace Model.Effects {
    /// <summary>
    /// The knight has lost its lance for the round: while started, the lance counts as removed, so
    /// it deals no damage.
    /// </summary>
    public class BrokenLance : Effect {

        public override void StartEffect() {
            knight.SetArmorRemoved(Armor.Type.Lance, true);
        }

        public override void StopEffect() {
            knight.SetArmorRemoved(Armor.Type.Lance, false);
        }

        public override void CreateView(View view) {
            if (!render) {
                view.knightView.RemoveArmor(Armor.Type.Lance);
                render = true;
            }
        }
    }
}
