namespace Model.Effects {
    /// <summary>
    /// The lance explodes on the struck piece and hits it a second time with full power.
    /// </summary>
    public class ExplodeLance : AttackingEffect {
        private Armor.Type exploded = Armor.Type.Count;

        public override void OnAfterAttack(RoundCalculator calc) {
            exploded = calc.target;
            if (exploded != Armor.Type.Count) calc.AddDamage(exploded, 1);
        }

        public override void CreateView(View view) {
            base.CreateView(view);
            if (exploded != Armor.Type.Count) {
                view.rivalView.EffectExplodingLance(exploded);
                exploded = Armor.Type.Count;
            }
        }
    }
}
