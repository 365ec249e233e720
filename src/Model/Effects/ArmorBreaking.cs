namespace Model.Effects {
    /// <summary>
    /// The armour piece this knight's lance strikes is broken outright: its damage is raised to its
    /// durability, so RoundCalculator removes it.
    /// </summary>
    public class ArmorBreaking : AttackingEffect {
        private Armor.Type broken = Armor.Type.Count;

        public override void OnAfterAttack(RoundCalculator calc) {
            if (calc.target == Armor.Type.Count || calc.defender.isArmorRemoved(calc.target)) return;
            broken = calc.target;
            calc.defender.AddEffect(new Damage(broken, calc.defender.GetArmorHitPoints(broken) - calc.defender.damages[(int) broken]));
        }

        public override void CreateView(View view) {
            base.CreateView(view);
            if (broken != Armor.Type.Count) {
                view.knightView.EffectArmorBreak(broken);
                broken = Armor.Type.Count;
            }
        }
    }
}
