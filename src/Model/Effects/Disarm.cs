namespace Model.Effects {
    /// <summary>
    /// A hit knocks the lance out of the rival's hand for the rest of the round (BrokenLance).
    /// </summary>
    public class Disarm : AttackingEffect {
        private bool disarmed;

        public override void OnAfterAttack(RoundCalculator calc) {
            if (calc.target == Armor.Type.Count) return;
            calc.defender.AddEffect(new BrokenLance());
            disarmed = true;
        }

        public override void CreateView(View view) {
            base.CreateView(view);
            if (disarmed) {
                view.rivalView.EffectDisarming();
                disarmed = false;
            }
        }
    }
}
