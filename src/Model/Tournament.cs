/*
 * Builds the rival roster for one campaign castle level. The constructor picks the castle's main
 * career from the level. It then uses a fixed single opponent for level 0, loads saved rivals, or
 * generates and saves a fresh roster when no save exists or a restart is pending. Finally it
 * raises each rival's bonusHp by the level's share of NumberOfTournaments. Loading, saving, roster
 * size and generation are virtual and are called from the base constructor, so a subclass override
 * runs before the subclass constructor body. Generation mixes main-career and other-career knights
 * with an optional boss in the last slot, and with NewMaps on it applies region rules for giants,
 * vampires and future knights.
 */
using System.Linq;
using UnityEngine;

namespace Model
{
    public class Tournament
    {
        /// <summary>
        /// GetLevelOnCurrentMap wraps levels by this value, and the constructor scales rival HP by
        /// level divided by it.
        /// </summary>
        public static readonly int NumberOfTournaments = 60;
        /// <summary>
        /// Vampire lands are levels 31 to 40: the start is exclusive and the end inclusive.
        /// </summary>
        public static readonly int VampireStartTournament = 30;
        public static readonly int VampireEndTournament = 40;
        /// <summary>
        /// Order matters. The constructor cycles indices 0 to 3 by level for castle careers, index
        /// 4 is the vampire, and GetFace maps careers by index.
        /// </summary>
        public static string[] Careers = new string[] { "normal_player", "paropank", "alchemist", "warlock", "vampire" };

        protected Knight[] rivals;
        protected int level;
        protected string career;

        protected Tournament(int level)
        {
            this.level = level;
            // Example: levels 1 to 5 use index 0, levels 6 to 10 use index 1, and levels 21 to 25
            // wrap back to index 0 through % 4. The vampire at index 4 is never chosen here.
            career = level == 0 ? Tournament.Careers[0] : Tournament.Careers[((level - 1) / 5) % 4];
            
            if (level == 36 || level == 37)
            {
                career = Tournament.Careers[2];
            }
            
            // Level 0 is never loaded or saved. It has one normal knight of level 1 whose bonusHp
            // is set to one minus baseHp.
            if (level == 0)
            {
                var normalKnight = new Knight("normal", 1);
                normalKnight.bonusHp = -normalKnight.career.baseHp + 1;
                rivals = new Knight[] { normalKnight };
            }
            else if (!LoadTournament())
            {
                GenerateTournament(GetOpponentLevel(level));
                SaveTournament();
            }
            else if (CD.player.personalSettings.NeedRestartTournament(level))
            {
                GenerateTournament(GetOpponentLevel(level, true));
                CD.player.personalSettings.SetNeedRestart(level, false);
                SaveTournament();
            }
            
            // Runs after any save. Each addition reads GetHitPoints, which already includes
            // earlier additions, so they compound. Example at level 30 with koefHp 1: power is
            // 0.5, so HP H becomes 1.25H, then 1.875H because the level is above 5, and a boss
            // reaches 2.8125H.
            float power = (float) level / (float) NumberOfTournaments;
            for (int i = 0; i < rivals.Length; i++)
            {
                Knight rival = rivals[i];
                rival.bonusHp += rival.GetHitPoints() * power * 0.5f;
                if (level > 5)
                {
                    rival.bonusHp += rival.GetHitPoints() * power;
                }

                if (rival.boss)
                {
                    rival.bonusHp += rival.GetHitPoints() * 0.5f;
                }
            }
        }

        /// <summary>
        /// Picks the opponent level by castle band. Up to castle 10 it is the lower of castle and
        /// player level, or the player level on restart. Higher bands take the larger of the band
        /// floor and player level. Example: at castle 30 with player level 8, the floor is 10 + 10
        /// / 4 = 12, so it returns 12. Beyond 60 it is a fixed 20.
        /// </summary>
        private static int GetOpponentLevel(int tournamentLevel, bool restart = false)
        {
            if (tournamentLevel <= 10) 
            {
                if (restart) return CD.player.experience.level;
                return Mathf.Min(tournamentLevel, CD.player.experience.level);
            }
                
            if (tournamentLevel <= 20)
                return Mathf.Max(tournamentLevel / 2, CD.player.experience.level);
                
            if (tournamentLevel <= 40)
                return Mathf.Max(10 + (tournamentLevel - 20) / 4, CD.player.experience.level);
                
            if (tournamentLevel <= 60)
                return Mathf.Max(15 + (tournamentLevel - 40) / 4, CD.player.experience.level);
            
            return 20; // для врагов получше, для замков
        }

        public static string GetRandomBackground()
        {
            // Subtracting 0.01 keeps a Random.value of 1 at 4.99, and the int cast truncates -0.01
            // to 0, so the index stays within 0 to 4.
            return Tournament.Careers[(int)(Random.value * Tournament.Careers.Length - 0.01)];
        }

        public static Tournament GetTournament(int tournament)
        {
            return new Tournament(tournament);
        }

        private void WriteLineToFile(string line)
        {
            // The relative path resolves against the process working directory. Each call appends
            // one line and also logs it as an error.
            string fileName = "hp.txt";
            System.IO.StreamWriter writer = System.IO.File.AppendText(fileName);
            writer.WriteLine(line, true);
            writer.Close();
            Debug.LogError(line);
        }

        /// <summary>
        /// Giant lands are castles 21 to 30.
        /// </summary>
        private bool IsGiantLands()
        {
            return level > 20 && level <= 30;
        }
        
        public static bool IsVampireLands(int tournamentIndex)
        {
            return tournamentIndex > VampireStartTournament 
                   && tournamentIndex <= VampireEndTournament;
        }
        
        public bool IsVampireLands()
        {
            return level > VampireStartTournament 
                   && level <= VampireEndTournament;
        }

        /// <summary>
        /// Every castle past 40 is future lands.
        /// </summary>
        private bool IsFutureLands()
        {
            return level > VampireEndTournament;
        }
        
        public void CheckCastleFreed()
        {
            // Only vampire-land castles reset capture status. GenerateTournament reads that status
            // to decide whether rivals become vampires.
            if (IsVampireLands())
                CaptureStatusHelper.Instance.SetCaptureStatus(level, false);
        }

        protected virtual bool LoadTournament()
        {
            // Sizes the array first so the loop knows how many rivals to read.
            InitRivalsArray();
            Player player = CD.player.personalSettings;
            for (int i = 0; i < rivals.Length; i++)
            {
                Knight rival;
                if (FeatureUpdateManager.NewMaps)
                {
                    rival = player.LoadTournamentRivalForNewMaps(level, i);
                    
                }
                else
                {
                    rival = player.LoadTournamentRival(level, i);
                }
                // A single missing rival fails the whole load. The constructor then regenerates
                // every slot.
                if (rival == null) return false;
                rivals[i] = rival;
            }
            for (int i = 0; i < rivals.Length; i++)
            {
                // Display names are not read from storage. They are rebuilt on each load with
                // randomly drawn titles, so titles can differ between loads.
                rivals[i].displayName = GetDisplayName(rivals[i].career.name, i, rivals[i].giant);
            }
            return true;
        }

        protected virtual void SaveTournament()
        {
            Player player = CD.player.personalSettings;
            for (int i = 0; i < rivals.Length; i++)
            {
                player.SaveTournamentRival(level, i, rivals[i]);
            }
            player.Save();
        }

        protected virtual void InitRivalsArray()
        {
            // Five slots normally, or three for castle 2 when MastersTutorials is on.
            rivals = new Knight[5];
            if (FeatureUpdateManager.MastersTutorials && level == 2)
                rivals = new Knight[3];
        }

        protected KnightHead.FaceType GetFace(string career)
        {
            if (career == Tournament.Careers[0])
            {
                return KnightHead.FaceType.knight_face;
            }
            if (career == Tournament.Careers[1])
            {
                return KnightHead.FaceType.mechanic_face;
            }
            if (career == Tournament.Careers[2])
            {
                return KnightHead.FaceType.alchemist_face;
            }
            if (career == Tournament.Careers[3])
            {
                return KnightHead.FaceType.warlock_face;
            }
            if (career == Tournament.Careers[4])
            {
                return KnightHead.FaceType.vampire_face;
            }

            // Career names not in the array, such as "normal", fall back to knight_face.
            return KnightHead.FaceType.knight_face;
        }

        private void AddBoss(int opponentLevel)
        {
            // Default boss. With NewMaps it becomes a vampire in vampire lands (with a random
            // armor level) or a future knight in future lands (armor level 21), and it is flagged
            // as a giant in giant lands.
            Knight boss = new Knight(career, opponentLevel);
            if (FeatureUpdateManager.NewMaps)
            {
                if (IsVampireLands())
                {
                    boss = new Knight("vampire", opponentLevel, false);
                }
                else if (IsFutureLands())
                {
                    boss = new Knight(career, opponentLevel, true);
                }

                if (IsGiantLands())
                {
                    boss.giant = true;
                }
            }
            
            // Abilities and face follow the castle's career even when the boss was replaced by a
            // vampire. The boss takes the last slot, which the later loops skip.
            boss.SetAbilities(Abilities.GetAbilityNamesByCareerAndLevel(career, opponentLevel, true));
            boss.boss = true;
            boss.face = GetFace(career);
            boss.hair = KnightHead.HairType.hair;
            rivals[rivals.Length - 1] = boss;
        }

        protected virtual void GenerateTournament(int opponentLevel)
        {
            InitRivalsArray();
            int numKnights = rivals.Length;
            // Every fifth castle, where level % 5 == 0, gets a boss.
            int progress = level % 5;
            // 60% of the slots, truncated: 3 of 5, or 1 of 3. A boss uses up one of them.
            int numMainCareer = (int)((float)rivals.Length * 0.6f);

            bool isCaptureStatus = CaptureStatusHelper.Instance.GetCaptureStatus(level);
            
            if (progress == 0)
            {
                AddBoss(opponentLevel);
                numMainCareer--;
                numKnights--;
            }

            string[] careers = new string[numKnights];

            string[] otherCareers;
            // The vampire at the last index is left out unless NewMaps is on and the castle is
            // past 30.
            int length = Tournament.Careers.Length - 1;
            
            if(FeatureUpdateManager.NewMaps && level > VampireStartTournament) 
                length = Tournament.Careers.Length;
        
            // Opponent levels 1 to 5 draw the other careers from one fixed entry. Higher levels
            // use every listed career except the main one. The main career always comes from the
            // first four entries, so exactly one is skipped and the array fills exactly.
            switch (opponentLevel)
            {
                case 1:
                    otherCareers = new[] { Tournament.Careers[0]};
                    break;
                case 2:
                    otherCareers = new[] { Tournament.Careers[0]};
                    break;
                case 3:
                    otherCareers = new[] { Tournament.Careers[1]};
                    break;
                case 4:
                    otherCareers = new[] { Tournament.Careers[2]};
                    break;
                case 5:
                    otherCareers = new[] { Tournament.Careers[3]};
                    break;
                default:
                    otherCareers = new string[length - 1];
                    int k = 0;
                    for (int j = 0; j < length; j++)
                    {
                        if (career != Tournament.Careers[j])
                        {
                            otherCareers[k++] = Tournament.Careers[j];
                        }
                    }
                    break;
            }


            for (int i = 0; i < numKnights; i++)
            {
                // The pre-decrement gives the first numMainCareer slots the main career and the
                // rest a random other career. Example: 5 slots with no boss gives slots 0 to 2
                // main and 3 to 4 other. With a boss, the 4 remaining slots get 2 main and 2
                // other.
                careers[i] = (--numMainCareer) < 0 ? otherCareers[UnityEngine.Random.Range(0, otherCareers.Length)] : career;
            }


            // The boss slot stays out of the shuffle because numKnights was reduced.
            Utils.Shuffle(careers, 0, numKnights);
            for (int i = 0; i < numKnights; i++)
            {
                int plusLevel = 0;
                // After the shuffle, slot 0 is one level weaker. From castle 5 on, the last two
                // slots are randomly 0 or 1 level stronger. With two or fewer knights, that rule
                // overrides slot 0's -1.
                if (i == 0)
                {
                    plusLevel = -1;
                }

                if (i == numKnights - 1 || i == numKnights - 2)
                {
                    if (level > 4)
                    {
                        plusLevel = Random.Range(0, 2);
                    }
                }

                int rivalLevel = opponentLevel + plusLevel;
                // Clamped to the range 1 to 20.
                rivalLevel = rivalLevel > 20 ? 20 : rivalLevel;
                rivalLevel = rivalLevel < 1 ? 1 : rivalLevel;

                var rival = new Knight(careers[i], rivalLevel);
                if (FeatureUpdateManager.NewMaps)
                {
                    // Giant lands rebuild the same knight flagged as a giant. Vampire lands swap
                    // in a vampire only when the castle is captured. Future lands build a future
                    // knight and roll 1 to 4: 1 makes a giant, 2 a gnome, and 3 or 4 leave it
                    // plain, 25% each.
                    if (IsGiantLands())
                    {
                        rival = new Knight(careers[i], rivalLevel);
                        rival.giant = true;
                    }
                    else if (IsVampireLands() && isCaptureStatus)
                    {
                        rival = new Knight("vampire", rivalLevel, false);
                    }
                    else if (IsFutureLands())
                    {
                        rival = new Knight(careers[i], rivalLevel, true);

                        int servants = Random.Range(1, 5);

                        switch (servants)
                        {
                            case 1:
                                rival.giant = true;
                                break;
                            case 2:
                                rival.gnome = true;
                                break;
                        }
                    }
                }

                rivals[i] = rival;

                // Abilities and face come from careers[i], even when the rival became a vampire.
                rivals[i].SetAbilities(Abilities.GetAbilityNamesByCareerAndLevel(careers[i], rivalLevel));
                rivals[i].face = GetFace(careers[i]);
                rivals[i].hair = KnightHead.HairType.hair;
            }

            // Names every slot, the boss included.
            for (int i = 0; i < rivals.Length; i++)
            {
                rivals[i].displayName = GetDisplayName(rivals[i].career.name, i, rivals[i].giant);
            }
        }

        private string GetDisplayName(string career, int rivalNo, bool isGiant = false)
        {
            // Capped at 25. Example: castle 7, rival 2 gives 2 * 5 + 3 = 13, so knight_name_13.
            int subLevel = Mathf.Min(level % 5 * 5 + rivalNo + 1, 25);
            string pref = string.Empty;
            switch (career)
            {
                case "normal_player":
                case "normal":
                    pref = " " + Locale.T("knight_title_campaign" + Random.Range(1, 15));
                    break;
                case "paropank":
                    pref = " " + Locale.T("paropank_title_campaign" + Random.Range(1, 15));
                    break;
                case "alchemist":
                    pref = " " + Locale.T("alchemist_title_campaign" + Random.Range(1, 13));
                    break;
                case "warlock":
                    pref = " " + Locale.T("warlock_title_campaign" + Random.Range(1, 13));
                    break;

                // Vampires return early with their own name list, so the giant branch never
                // applies to them.
                case "vampire":
                    pref = " " + Locale.T("vampire_title_campaign_" + Random.Range(1, 12));
                    return Locale.T("vampire_name_" + Mathf.Min(level % 5 + rivalNo + 1, 27)) + pref;
            }

            // Giants get their own name and title and ignore pref. Careers not listed above, such
            // as samurai, get an empty pref.
            if (isGiant)
            {
                string name = Locale.T("giant_name_" + Mathf.Min(level % 5 + rivalNo + 1, 27));
                string sep = " ";
                string key = "giant_title_campaign_";
                int rndTitle = UnityEngine.Random.Range(1, 12);
                return name + sep + Locale.T(key + rndTitle);
            }
            else
                return Locale.T("knight_name_" + subLevel) + pref;
        }

        public int GetLevel()
        {
            return level;
        }
        
        public int GetLevelOnCurrentMap()
        {
            // Example: level 61 maps to 1, and level 60 stays 60.
            return (GetLevel() - 1) % NumberOfTournaments + 1;
        }

        public Knight[] GetRivals()
        {
            return rivals;
        }

        public string GetCareer()
        {
            return career;
        }

        public string GetName()
        {
            return Locale.T("map__castle_title_" + GetLevelOnCurrentMap());
        }

        public static string GetName(int level)
        {
            return Locale.T("map__castle_title_" + level);
        }

        public virtual int GetStars()
        {   
            Player player = CD.player.personalSettings;
            int numRivals = GetRivals().Length;
            int stars = 0;
            for (int i = 0; i < numRivals; i++)
            {
                stars += player.GetBattleStars(GetLevel(), i);
            }
            // Integer average, truncated. Example: stars 3, 3, 2, 3, 2 sum to 13, and 13 / 5 gives
            // 2.
            return (int)((float)stars / (float)numRivals);
        }
    }
}
