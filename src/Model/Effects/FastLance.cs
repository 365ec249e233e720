namespace Model.Effects {
    /// <summary>
    /// The fast lance strikes first: once it has landed, the rival's lance misses for the round.
    /// </summary>
    public class FastLance : AttackingEffect {
        private bool landed;

        public override void OnAfterAttack(RoundCalculator calc) {
            if (calc.target != Armor.Type.Count) landed = true;
        }

        public override void OnDefence(RoundCalculator calc) {
            if (landed) calc.miss = true;
        }
    }
}
