namespace Model.Effects {
    /// <summary>
    /// A hit on this knight's shield is turned back: the shield takes nothing and the attacker takes
    /// the hit's whole power.
    /// </summary>
    public class MagicShield : AttackingEffect {
        private bool reflected;

        public override void OnDefence(RoundCalculator calc) {
            reflected = calc.target == Armor.Type.Shield;
            if (reflected) calc.target = Armor.Type.Count;
        }

        public override void OnAfterDefence(RoundCalculator calc) {
            if (reflected) calc.attacker.AddEffect(new KnightDamage(calc.GetAttackPower(), calc.critical));
        }

        public override void CreateView(View view) {
            base.CreateView(view);
            if (reflected) {
                view.rivalView.EffectMagicShield();
                reflected = false;
            }
        }
    }
}
