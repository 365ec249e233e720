namespace Model.Effects {
    /// <summary>
    /// The samurai keeps his saddle: a hit that would take his last hit points leaves him 1.
    /// </summary>
    public class Samurai : DefensiveEffect {

        public override void OnAfterDefence(RoundCalculator calc) {
            float hp = knight.GetHitPoints();
            if (hp < 1) knight.AddEffect(new KnightDamage(hp - 1, 1));
        }
    }
}
