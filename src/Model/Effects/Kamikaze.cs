namespace Model.Effects {
    /// <summary>
    /// The samurai throws himself into the strike: the struck piece takes a second full hit, and he
    /// takes the hit's power himself.
    /// </summary>
    public class Kamikaze : AttackingEffect {

        public override void OnAfterAttack(RoundCalculator calc) {
            if (calc.target == Armor.Type.Count) return;
            calc.AddDamage(calc.target, 1);
            knight.AddEffect(new KnightDamage(calc.GetAttackPower(), 1));
        }
    }
}
