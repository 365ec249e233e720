/*
 * Star rating for survival battles. A win gives 1 star, plus one for finishing within the round
 * limit and one if the hit-point fraction lost, with each health bottle counted as 0.5, is at most
 * 0.4.
 */
using UnityEngine;

namespace Model {
    public class BattleResultsSurvival : BattleResults {
        private readonly float startHp;

        public BattleResultsSurvival(int tournament, float startHp) : base(tournament) {
            this.startHp = startHp;
        }

        public override int GetStars() {
            if (!IsLeftKnightWin()) {
                return 0;
            }
            int result = 1;
            int roundCount = GetLeftRounds().Length;
            int best = IsBattleWithBoss() ? 5 : 3;
            if (roundCount <= best) {
                Debug.Log("Stars: rounds <= " + best);
                result++;
            }
            BattleKnight last = GetLeftRounds()[roundCount - 1].attacker;
            last.StartEffects();
            float hitPointsPerCent = last.GetHitPointsPerCent();
            // startHp is compared with a fraction. For example, 1.0 − 0.8 + 1 bottle × 0.5 = 0.7 >
            // 0.4, so no star.
            if (startHp - hitPointsPerCent + GetHealthBottleUsed()*0.5f <= 0.4f) {
                Debug.Log("Stars: lost < 40% hits");
                result++;
            }
            last.StopEffects();
            return result;
        }


        protected int GetHealthBottlesUsed() {
            int result = 0;
            foreach (RoundCalculator roundCalc in GetLeftRounds()) {
                result += roundCalc.healthBottlesUsed;
            }
            return result;
        }
    }
}
