/*
 * Models a knight's combat stats. A static table of careers, keyed by name, sets HP growth, absorb
 * and damage percentages. The static constructor fills it once, adding flag-gated careers only
 * when their feature flags are on, and then gives each career its ability names. Each instance
 * takes its career entry from that table, fills one armor slot per Armor.Type (found, supplied or
 * generated), and then UpdateArmorSet makes the Arms slot hold the Chest item. Hit points and crit
 * chance are computed on demand from career, level, bonus and equipped armor. Static helpers price
 * abilities and armor against the career of the current player profile in CD.player.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Model
{

    public class Knight
    {
        /// <summary>
        /// Keyed by career name and shared by all knights. Instances keep a reference to the entry,
        /// not a copy, so changing a Career's fields changes it for every knight of that career.
        /// </summary>
        public static Dictionary<string, Career> careers;

        static Knight()
        {
            careers = new Dictionary<string, Career>();

            // normal knights and normal_player has same bonuses, so if change bonuses change it in PlayerProfile too
            Career career = new Career();
            career.name = "normal";
            career.shieldAbsorbPerCent = 0.9f;
            career.armorAbsorbPerCent = 0.5f;
            career.minDamagePerCent = 0.6f;
            career.maxDamagePerCent = 0.9f;
            career.nextLevelPerCent = 1.175f;
            careers[career.name] = career;

            career = new Career();
            career.name = "normal_player";
            career.shieldAbsorbPerCent = 0.9f;
            career.armorAbsorbPerCent = 0.5f;
            career.minDamagePerCent = 0.6f;
            career.maxDamagePerCent = 0.9f;
            career.nextLevelPerCent = 1.175f;
            careers[career.name] = career;

            career = new Career();
            career.name = "paropank";
            career.shieldAbsorbPerCent = 0.99f;
            career.armorAbsorbPerCent = 0.7f;
            career.minDamagePerCent = 0.6f;
            career.maxDamagePerCent = 0.9f;
            career.nextLevelPerCent = 1.18f;
            career.durabilityPercent = 1.5f;
            careers[career.name] = career;

            career = new Career();
            career.name = "alchemist";
            career.shieldAbsorbPerCent = 0.90f;
            career.armorAbsorbPerCent = 0.5f;
            career.minDamagePerCent = 0.8f;
            career.maxDamagePerCent = 1.1f;
            career.nextLevelPerCent = 1.19f;
            careers[career.name] = career;

            career = new Career();
            career.name = "warlock";
            career.shieldAbsorbPerCent = 0.9f;
            career.armorAbsorbPerCent = 0.5f;
            career.minDamagePerCent = 0.6f;
            career.maxDamagePerCent = 0.9f;
            career.nextLevelPerCent = 1.2f;
            careers[career.name] = career;


            // Samurai and ninja exist only if this flag is on when the static constructor runs.
            // The constructor runs once, so turning the flag on later does not add them.
            if (FeatureUpdateManager.SamuraiAndNinjaClasses)
            {
                career = new Career();
                career.name = "samurai";
                career.baseHp = 100;

                career.shieldAbsorbPerCent = 0.95f;
                career.armorAbsorbPerCent = 0.95f;

                career.minDamagePerCent = 0.6f;
                career.maxDamagePerCent = 0.9f;
                career.nextLevelPerCent = 1.2f;
                careers[career.name] = career;

                career = new Career();
                career.name = "ninja";
                career.baseHp = 100;
                career.shieldAbsorbPerCent = 0.90f;
                career.armorAbsorbPerCent = 0.5f;

                career.minDamagePerCent = 0.6f;
                career.maxDamagePerCent = 1.1f;
                career.nextLevelPerCent = 1.2f;
                careers[career.name] = career;
            }

            // Without NewMaps there is no "vampire" key, so building a knight with that career
            // would throw KeyNotFoundException.
            if (FeatureUpdateManager.NewMaps)
            {
                career = new Career();
                career.name = "vampire";
                career.baseHp = 100;
                career.shieldAbsorbPerCent = 0.90f;
                career.armorAbsorbPerCent = 0.5f;

                career.minDamagePerCent = 0.6f;
                career.maxDamagePerCent = 1.1f;
                career.nextLevelPerCent = 1.2f;
                careers[career.name] = career;
            }

            // Runs after every entry exists, so flag-gated careers also get ability names.
            // GetAbilityCareer and GetAbilityLevel later search these arrays.
            foreach (string key in careers.Keys)
            {
                careers[key].abilities = Abilities.GetAbilityNamesByCareer(key);
            }
        }
            
        public Career career;

        /// <summary>
        /// Multiplier applied last in GetHitPoints, after bonusHp has been added.
        /// </summary>
        public float koefHp = 1f;
        /// <summary>
        /// GetAbilityNames returns only abilities whose position is below this. At the default -1
        /// it returns none.
        /// </summary>
        public int maxAbilities = -1;

        protected Abilities abilities;

        /// <summary>
        /// Attack, hp and armor are percentages where 100 means unchanged. Crit is in points, where
        /// 1 point is a 1% chance.
        /// </summary>
        public Bonus bonus = new Bonus();

        /// <summary>
        /// One slot per Armor.Type. GetCriticalChance reads every slot, so all slots must be
        /// non-null before it is called.
        /// </summary>
        public Armor[] armors = new Armor[(int)Armor.Type.Count];

        public bool boss;
        public bool giant;
        public bool gnome;
        public bool future;
        /// <summary>
        /// Flat HP added to the career-based HP before koefHp is applied. Tournament adds to it to
        /// scale rivals by castle level.
        /// </summary>
        public float bonusHp;
        public float bonusLanceDamage;

        public int knightLevel;

        public bool isHorseTired;

        public KnightHead.FaceType face;

        public KnightHead.HairType hair;

        public bool enhanced;

        /// <summary>
        /// Shown only when the knight is not a boss.
        /// </summary>
        private string _displayName;

        /// <summary>
        /// Backing value for isEnhanced, kept apart from the public enhanced field.
        /// </summary>
        private bool isEnhance = false;

        public Knight(string career, int level)
        {
            // The dictionary indexer throws for an unknown career name.
            this.career = careers[career];
            knightLevel = level;
            CreateDefaultArmorSet();
        }

        public Knight(string career, int level, bool future)
        {
            this.career = careers[career];
            knightLevel = level;
            this.future = future;

            CreateDefaultArmorSet();

            // Tests the string parameter, which shadows this.career. A vampire gets a random armor
            // level of 1 to 19, because the int Random.Range excludes its max. A future knight
            // gets 21 whatever the random value is, since UpdateArmorSetForTournament checks
            // future first.
            if (future || career == "vampire")
            {
                var randomLevelForVampire = Random.Range(1, 20);
                UpdateArmorSetForTournament(randomLevelForVampire);
            }
        }

        public Knight(string career, int level, Armor[] toEquip)
        {
            this.career = careers[career];
            knightLevel = level;
            // If two items share a type, the later one overwrites the earlier.
            foreach (Armor armor in toEquip)
                armors[(int)armor.armorType] = armor;

            // Slots left empty get a generated item whose level is forced to 0.
            for (int t = 0; t != armors.Length; t++)
            {
                if (armors[t] == null)
                {
                    Armor item = Armor.GenerateItem((Armor.Type)t, this.career, 1);
                    item.level = 0;
                    armors[t] = item;
                }
            }

            // Replaces any supplied Arms piece with the Chest item.
            UpdateArmorSet();
        }

        public static string[] GetCareersNames()
        {
            List<string> careersNames = new List<string>();
            foreach (string name in careers.Keys)
            {
                // Skips every name containing "player" or "vampire". The remaining order follows
                // dictionary enumeration.
                if (name.Contains("player") || name.Contains("vampire"))
                    continue;
                careersNames.Add(name);
            }
            return careersNames.ToArray();
        }

        public static string[] GetCareersNamesExclude(string exclude)
        {
            var careerNames = GetCareersNames();
            // Removes every exact match of exclude, then reorders the rest in place with
            // Utils.Shuffle.
            careerNames = careerNames.Where(val => val != exclude).ToArray();

            Utils.Shuffle(careerNames, 0, careerNames.Length - 1);

            return careerNames;
        }

        /// <summary>
        /// An ability costs either gold or crystals: the gold price is 0 whenever a crystal price
        /// exists. The ability's level indexes the four-entry tables. Example: the player's own
        /// level-1 ability costs 500 gold, while another career's level-3 ability costs 10 crystals
        /// and 0 gold.
        /// </summary>
        public static int GetAbilityPrice(string ability)
        {
            if (GetAbilityCrystalPrice(ability) != 0)
                return 0;

            int[] otherCareerPrices = { 500, 1000, 10000, 50000};
            int[] ownCareerPrices = { 100, 500, 2000, 10000 };
            return IsPlayerCareerAbility(ability) ? ownCareerPrices[GetAbilityLevel(ability)] : otherCareerPrices[GetAbilityLevel(ability)];
        }

        public static int GetAbilityCrystalPrice(string ability)
        {
            // Levels 0 and 1 have no crystal price, so they are paid in gold.
            int[] otherCareerPrices = { 0, 0, 5, 10};
            int[] ownCareerPrices = { 0, 0, 2, 4 };
            return IsPlayerCareerAbility(ability) ? ownCareerPrices[GetAbilityLevel(ability)] : otherCareerPrices[GetAbilityLevel(ability)];
        }

        public static Price GetArmorPrice(int level)
        {
            PlayerProfile player = CD.player;
            // Crystals stay 0 in both branches.
            int crystalsPrice = 0;
            if (level < 58)
            {
                // ф-ция цены за каждый уровень обновляется
                float price = 350 * Mathf.Pow(1.3f, level - 1);
                return new Price(Mathf.RoundToInt(price / 50) * 50, crystalsPrice);
            }
            else
            {
                // Level 58 and above get a fixed 900000000 gold.
                return new Price(900000000, crystalsPrice);
            }
        }

        public static int GetAbilityLevel(string ability)
        {
            // The ability's index in its career's list is its level. GetAbilityCareer throws if no
            // career lists the ability.
            return System.Array.IndexOf(GetAbilityCareer(ability).abilities, ability);
        }

        public static Career GetAbilityCareer(string ability)
        {
            // Returns the first career whose list contains the ability, in dictionary enumeration
            // order.
            foreach (var pair in Knight.careers)
            {
                int index = System.Array.IndexOf(pair.Value.abilities, ability);
                if (index >= 0)
                {
                    return pair.Value;
                }
            }
            throw new System.Exception("Unknown ability " + ability);
        }

        public static bool IsPlayerCareerAbility(string ability)
        {
            PlayerProfile player = CD.player;
            // Uses the player's career as a key, so it must exist in the table.
            int index = System.Array.IndexOf(Knight.careers[player.career].abilities, ability);
            return (index >= 0);
        }

        /// <summary>
        /// Per-career tuning. nextLevelPerCent is the HP growth factor per knight level. hpPerCent
        /// and baseHp scale the result in GetHitPoints.
        /// </summary>
        public class Career
        {
            public string name;
            public float baseHp = 100;
            public float shieldAbsorbPerCent;
            public float armorAbsorbPerCent;
            public float minDamagePerCent;
            public float maxDamagePerCent;
            public float hpPerCent = 0.7f;
            public float nextLevelPerCent;
            public float durabilityPercent = 1; // затравки только у паропанка. На остальных классах не влияет.
            public string[] abilities;
            public int[] newAbilityAtLevel = new int[]{ 1, 5 ,10, 15};
        }

        public class Bonus
        {
            public int crit;
            public int attack = 100;
            public int hp = 100;
            public int armor = 100;
        }

        public void CreateDefaultArmorSet()
        {
            // Each listed part gets Armor.Find's item for this career name and knightLevel.
            // UpdateArmorSet then ties Arms to Chest.
            foreach (Armor.Type armorPartNO in Armor.armorParts)
                armors[(int)armorPartNO] = Armor.Find(career.name, armorPartNO, knightLevel);

            UpdateArmorSet();
        }

        public void UpdateArmorSetForTournament(int randomLevelForVampire)
        {
            // Changes the level of the items already in the slots: future wins over vampire, and
            // any other career is left alone.
            foreach (Armor.Type armorPartNO in Armor.armorParts)
            {
                if (future)
                {
                    armors[(int) armorPartNO].level = 21;
                }
                else if (career.name == "vampire")
                {
                    armors[(int) armorPartNO].level = randomLevelForVampire;
                }
            }
        }

        public Knight Clone()
        {
            // MemberwiseClone is shallow, so the armors array, bonus and career stay shared with
            // the original. Only abilities gets its own Clone.
            Knight clone = (Knight)this.MemberwiseClone();
            if (this.abilities != null)
            {
                clone.abilities = this.abilities.Clone();
            }
            return clone;
        }

        public void UpdateArmorSet()
        {
            // After this, Arms and Chest hold the same item reference.
            armors[(int)Armor.Type.Arms] = armors[(int)Armor.Type.Chest];
        }

        public float GetHorseSpeed()
        {
            return 1;
        }

        public bool IsEquipped(Armor item)
        {
            // Compares each slot with item using ==. A null item gives false.
            return System.Array.Find<Armor>(armors, delegate(Armor armor) { return armor == item; }) != null;
        }

        #region how strong is a character knight

        public float GetHitPoints()
        {
            // Example: a normal knight at level 1 with the default bonus has 1.175 * 100 * 0.7 *
            // 100 / 100 = 82.25. At level 10, 1.175^10 is about 5.016, giving about 351.
            float total = Mathf.Pow(career.nextLevelPerCent, knightLevel) * career.baseHp * career.hpPerCent * bonus.hp / 100 + bonusHp;
            return total * koefHp;
        }

        public void SetBaseHitPointsKoef(float koef)
        {
            koefHp = koef;
        }

        public bool IsCriticalHit()
        {
            return Random.value < GetCriticalChance();
        }

        private float GetCriticalChance()
        {
            // Sums crit points from the bonus and every armor slot, then divides by 100. Bonus 5
            // plus slots totalling 10 gives 0.15. Arms and Chest hold the same item, so its crit
            // counts twice.
            int total = this.bonus.crit;
            for (int t = 0; t < armors.Length; t++)
            {
                total += armors[t].crit;
            }
            return total / 100f;

        }
        #endregion

        public Abilities GetAbilities()
        {
            return abilities;
        }

        public Abilities CloneAbilities()
        {
            return abilities.Clone();
        }

        /// <summary>
        /// Keeps non-null abilities whose position is below maxAbilities and returns their names in
        /// ascending position. abilities must have been set first.
        /// </summary>
        public string[] GetAbilityNames()
        {
            List<Abilities.Ability> list = new List<Abilities.Ability>();
            for (int i = 0; i < abilities.Count; i++)
            {
                if (abilities[i] != null && abilities[i].position < maxAbilities)
                    list.Add(abilities[i]);
            }
            list.Sort(delegate(Abilities.Ability l, Abilities.Ability r) { return l.position - r.position; });
            List<string> sortedNames = new List<string>();
            foreach (var item in list)
            {
                sortedNames.Add(item.name);
            }
            return sortedNames.ToArray();
        }

        public void SetAbilities(Abilities abilities)
        {
            this.abilities = abilities;
        }

        public void SetAbilities(string[] abilities)
        {
            // Builds a fresh Abilities for this knight's career name.
            this.abilities = new Abilities(career.name, abilities);
        }

        public string displayName
        {
            get
            {
                // A boss name wins over a custom name. normal_player is shown with the normal key,
                // both for bosses and for others.
                if (boss)
                    return Locale.T("boss__" + (career.name.Contains("normal_player") ? "normal" : career.name));
                if (_displayName != null)
                    return _displayName;
                if (career.name.Contains("normal_player"))
                    return Locale.T("knight__normal");
                return Locale.T("knight__" + career.name);
            }
            set { _displayName = value; }
        }

        public string title
        {
            get
            {
                return Locale.T("knight__level", knightLevel);
            }
        }



        public bool IsMale()
        {
            // True when the face enum name contains "man" as a substring.
            return face.ToString().Contains("man");
        }

        public static Knight GetKnight()
        {
            // Returns the knight of the current player profile.
            return CD.player.GetKnight();
        }

        public bool isEnhanced
        {
            get => isEnhance;
            set => isEnhance = value;
        }
    }

}
