namespace Model.Effects {
    /// <summary>
    /// Turns the armour to stone: Damage and KnightDamage cancel the hits it takes, and
    /// RoundCalculator gives no minimum damage of 1.
    /// </summary>
    public class StoneArmor : DefensiveEffect {
        private Armor.Type struck = Armor.Type.Count;

        public override void OnAfterDefence(RoundCalculator calc) {
            struck = calc.target;
        }

        public override void CreateView(View view) {
            base.CreateView(view);
            if (struck != Armor.Type.Count) {
                view.rivalView.EffectStoneArmor(struck);
                struck = Armor.Type.Count;
            }
        }
    }
}
