/*
 * Records a battle as paired left and right RoundCalculators per round and derives the outcome and
 * a star rating from them. A side wins once any of its rounds dismounted the opponent. A win earns
 * 1 star, plus one each for few rounds, at least half hit points left, never missing and never
 * skipping, capped at 3; a loss earns 0.
 */
using System.Collections.Generic;
using System.Linq;

namespace Model {
    public class BattleResults {
        private int round;
        protected List<RoundCalculator> leftRoundCalculators = new List<RoundCalculator>();
        protected List<RoundCalculator> rightRoundCalculators = new List<RoundCalculator>();
        private int tournamentLevel;
        /// <summary>
        /// Set when any left round targets Armor.Type.None.
        /// </summary>
        private bool everMissed;
        /// <summary>
        /// Set when any right round has a target other than Armor.Type.None.
        /// </summary>
        private bool everSkiped;

        public BattleResults(int tournamentLevel) {
            this.tournamentLevel = tournamentLevel;
        }

        public int GetTournamentLevel() {
            return tournamentLevel;
        }

        public void SetRoundResults(RoundCalculator left, RoundCalculator right) {
            leftRoundCalculators.Add(left);
            rightRoundCalculators.Add(right);
            round++;
            // Only the left round is counted in Statistics.
            Statistics.Instance.CountThisRound(left);
            if (left.target == Armor.Type.None) {
                everMissed = true;
            }
            if (right.target != Armor.Type.None) {
                everSkiped = true;
            }
        }

        public int GetRoundsCount() {
            return round;
        }

        public RoundCalculator[] GetLeftRounds() {
            return leftRoundCalculators.ToArray();
        }

        public RoundCalculator[] GetRightRounds() {
            return rightRoundCalculators.ToArray();
        }

        public bool IsLeftKnightWin() {
            return IsKnightWin(leftRoundCalculators);
        }

        public bool IsRightKnightWin() {
            return IsKnightWin(rightRoundCalculators);
        }

        // return True if knight successfully dismounted opponent. 
        protected bool IsKnightWin(List<RoundCalculator> rounds) {
            foreach (RoundCalculator item in rounds) {
                if (item != null && item.IsKnightDismounted()) {
                    return true;
                }
            }
            return false;
        }

        public bool IsBattleFinished() {
            return IsLeftKnightWin() || IsRightKnightWin();
        }

        /// <summary>
        /// Damage the left knight took is the sum of damage made in the right knight's rounds.
        /// </summary>
        public int GetLeftDamageGot() {
            return GetDamageMade(rightRoundCalculators);
        }

        private int GetDamageMade(List<RoundCalculator> calculators) {
            int damage = 0;
            calculators.ForEach(c => damage += c.GetDamageMade());
            return damage;
        }

        /// <summary>
        /// For example, against a boss in 4 rounds with 60% hit points left, one miss and no skip:
        /// 1+1+1+0+1 = 4, capped to 3.
        /// </summary>
        public virtual int GetStars() {
            if (!IsLeftKnightWin()) {
                return 0;
            }
            int result = 1;
            int roundCount = GetLeftRounds().Length;
            int best = IsBattleWithBoss() ? 5 : 3;
            if (roundCount <= best) {
                result++;
            }

            // A left win implies at least one left round. Effects are started around the read so
            // hit points include active damage.
            BattleKnight last = GetLeftRounds()[roundCount - 1].attacker;
            last.StartEffects();
            float hitPointsPerCent = last.GetHitPointsPerCent();
            if (hitPointsPerCent >= 0.5f) {
                result++;
            }
            if (!everMissed) {
                result++;
            }
            if (!everSkiped) {
                result++;
            }
            if (result > 3) {
                result = 3;
            }
            last.StopEffects();
            return result;
        }


        protected bool IsBattleWithBoss() {
            if (leftRoundCalculators.Count < 1) {
                return false;
            }
            // The boss flag is taken from the defender of the first left round.
            return leftRoundCalculators[0].defender.knight.boss;
        }

        public int GetHealthBottleUsed() {
            int result = 0;
            foreach (RoundCalculator roundCalc in leftRoundCalculators) {
                result += roundCalc.healthBottlesUsed;
            }
            return result;
        }
    }
}
