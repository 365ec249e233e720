/*
 * Survival variant of Tournament with its own storage, a roster that grows with level, and a main
 * career drawn at random and stored with the rivals. The base constructor still drives the flow.
 * It first sets career from the level, then this LoadTournament overwrites it from storage, or on
 * failure this GenerateTournament draws a new one, and the base HP scaling follows. Stars are
 * averaged with rounding rather than truncation.
 */
using UnityEngine;

namespace Model
{
    public class TournamentSurvival : Tournament
    {
        public const int LEVEL_HANDICAP = 0;
        /// <summary>
        /// Hides the base field only for code that names TournamentSurvival. The base constructor's
        /// HP scaling still divides by Tournament.NumberOfTournaments, which is 60.
        /// </summary>
        public static readonly new int NumberOfTournaments = 40;

        protected TournamentSurvival(int level) : base(level)
        {
        }

        public static TournamentSurvival GetTournamentSurvival(int tournament)
        {
            return new TournamentSurvival(tournament);
        }

        protected override bool LoadTournament()
        {
            InitRivalsArray();
            Player player = CD.player.personalSettings;
            // Restores the saved career before the rivals. Unlike the base class, display names
            // are not rebuilt here.
            career = player.LoadTournamentSurvivalCareer(level);
            Debug.LogError("here");
            for (int i = 0; i < rivals.Length; i++)
            {
                Knight rival = player.LoadTournamentSurvivalRival(level, i);
                if (rival == null) return false;
                rivals[i] = rival;
            }
            return true;
        }

        protected override void SaveTournament()
        {
            Player player = CD.player.personalSettings;
            player.SaveTournamentSurvivalCareer(level, career);
            for (int i = 0; i < rivals.Length; i++)
            {
                player.SaveTournamentSurvivalRival(level, i, rivals[i]);
            }
            player.Save();
        }

        protected override void InitRivalsArray()
        {
            // Levels 0 and 1 get 1 rival, levels 2 and 3 get 2, and level 4 and above get 3.
            int length = Mathf.Clamp(1 + level / 2, 1, 3);
            rivals = new Knight[length];
        }

        /// <summary>
        /// The parameter level is the opponent level and shadows the field. this.level is the
        /// tournament index.
        /// </summary>
        protected override void GenerateTournament(int level)
        {
            // Any of the five careers, the vampire included.
            career = Tournament.Careers[UnityEngine.Random.Range(0, Tournament.Careers.Length)];

            InitRivalsArray();
            int numKnights = rivals.Length;
            int progress = this.level % 5;
            if (progress == 0)
            {
                // The boss career uses the same formula as the base class castles.
                string bossCareer = Tournament.Careers[((this.level - 1) / 5) % 4];
                Knight boss = new Knight(bossCareer, level);
                boss.boss = true;
                boss.SetAbilities(Abilities.GetAbilityNamesByCareerAndLevel(bossCareer, level, true));
                rivals[rivals.Length - 1] = boss;
                numKnights--;
            }

            string[] careers = new string[numKnights];

            var otherCareers = new string[Tournament.Careers.Length - 1];
            int k = 0;
            for (int j = 0; j < Tournament.Careers.Length; j++)
            {
                if (career != Tournament.Careers[j])
                {
                    otherCareers[k++] = Tournament.Careers[j];
                }
            }

            // Each pick differs from the previous one, so neighbouring knights differ in career.
            // Non-adjacent knights can still repeat.
            int rndIndex = -1;
            for (int i = 0; i < numKnights; i++)
            {
                var rnd = UnityEngine.Random.Range(0, otherCareers.Length);
                while (rndIndex == rnd)
                {
                    rnd = UnityEngine.Random.Range(0, otherCareers.Length);
                }
                careers[i] = otherCareers[rnd];
                rndIndex = rnd;
            }


            for (int i = 0; i < numKnights; i++)
            {
                int plusLevel = 0;

                if (i == 0)
                {
                    plusLevel = -1;
                }

                if (i == 1 || i == 2)
                {
                    // The int Random.Range excludes its max, so this always gives -1.
                    plusLevel = UnityEngine.Random.Range(-1, 0);
                }

                // Overrides the earlier offsets. With two knights, slot 0 loses its -1. With
                // three, slot 1 does.
                if (i == numKnights - 1 || i == numKnights - 2)
                {
                    plusLevel = UnityEngine.Random.Range(0, 2);
                }

                plusLevel = plusLevel - LEVEL_HANDICAP;
                int rivalLevel = level + plusLevel;
                // Only a lower bound here. Unlike the base class, there is no cap at 20.
                rivalLevel = rivalLevel < 1 ? 1 : rivalLevel;
                rivals[i] = new Knight(careers[i], rivalLevel);
                rivals[i].SetAbilities(Abilities.GetAbilityNamesByCareerAndLevel(careers[i], rivalLevel));
            }
        }

        public TournamentSurvival GetNext()
        {
            return GetTournamentSurvival(level + 1);
        }

        public TournamentSurvival GetPrev()
        {
            int prev = level - 1;
            // Returns null below level 0.
            return prev >= 0 ? GetTournamentSurvival(prev) : null;
        }

        public override int GetStars()
        {
            Player player = CD.player.personalSettings;
            int numRivals = GetRivals().Length;
            int stars = 0;
            for (int i = 0; i < numRivals; i++)
            {
                stars += player.GetBattleStarsSurvival(GetLevel(), i);
            }
            // The +0.01 makes exact halves round up. Example: 5 stars over 2 rivals gives 2.505,
            // which rounds to 3 instead of Mathf's round-to-even result of 2.
            return Mathf.RoundToInt((stars + 0.01f) / numRivals);
        }
    }
}
