/*
 * Holds a career's abilities with their remaining charges and used flags, and offers static
 * lookups over fixed tables that map careers, ability types and levels to ability names. The
 * static constructor fills the tables once. Extra careers and a special type are added only when
 * their feature flags are on, so lookups for those keys throw when the flags are off. Each Ability
 * tracks its own usage: Use spends one charge and blocks further use until ResetUsage.
 */
using System.Linq;
using System.Collections.Generic;
using System;
using UnityEngine;

namespace Model
{
	public class Abilities
	{
		public static int maxCount = 16;

		/// <summary>
		/// With the samurai and ninja feature on, this list has 24 names; otherwise it has the 16
		/// base names, matching maxCount.
		/// </summary>
		private static string[] abilityNames =
		FeatureUpdateManager.SamuraiAndNinjaClasses
		? new string[] { "Gallop", "MagicShield", "Disarm", "ArmorBreaking", "LargeShield", "LongLance", "StoneArmor", "FlashBomb", "Steal", "Ghost", "HeavyShield", "TimeRevert", "RepairAll", "Magnet", "ExplodeLance", "LaserTarget", "FastLance", "NoMagic", "Samurai", "Kamikaze", "FakeLance", "Teleport", "HideMagic", "Invisible" }
		: new string[] { "Gallop", "MagicShield", "Disarm", "ArmorBreaking", "LargeShield", "LongLance", "StoneArmor", "FlashBomb", "Steal", "Ghost", "HeavyShield", "TimeRevert", "RepairAll", "Magnet", "ExplodeLance", "LaserTarget" };
		private static Dictionary<string, string[]> abilitiesByCareer = new Dictionary<string, string[]>();
		private static Dictionary<string, string[]> abilitiesByType = new Dictionary<string, string[]>();
		private static Dictionary<int, string[]> abilitiesByLevel = new Dictionary<int, string[]>();

		private string career;
		private List<Ability> abilities = new List<Ability>();

		static Abilities()
		{
			abilitiesByCareer.Add("normal_player", new string[]{ "Gallop", "MagicShield", "Disarm", "ArmorBreaking" });
			abilitiesByCareer.Add("normal", new string[]{ "Gallop", "MagicShield", "Disarm", "ArmorBreaking" });
			abilitiesByCareer.Add("paropank", new string[]{ "RepairAll", "Magnet", "ExplodeLance", "LaserTarget" });
			abilitiesByCareer.Add("warlock", new string[]{ "Steal", "Ghost", "HeavyShield", "TimeRevert" });
			abilitiesByCareer.Add("alchemist", new string[]{ "LargeShield", "LongLance", "StoneArmor", "FlashBomb" });
			abilitiesByType.Add("AttackingAbilities", new string[] { "Gallop", "MagicShield", "LongLance", "Disarm", "ExplodeLance", "ArmorBreaking", "HeavyShield", "LaserTarget" });
			abilitiesByType.Add("DefensiveAbilities", new string[] { "RepairAll", "Steal", "LargeShield", "Magnet", "Ghost", "StoneArmor", "TimeRevert", "FlashBomb"});
			abilitiesByLevel.Add(0, new string[] { "Gallop", "RepairAll", "Steal", "LargeShield" });
			abilitiesByLevel.Add(1, new string[] { "MagicShield", "Magnet", "Ghost", "LongLance" });
			abilitiesByLevel.Add(2, new string[] { "Disarm", "ExplodeLance", "HeavyShield", "StoneArmor" });
			abilitiesByLevel.Add(3, new string[] { "ArmorBreaking", "LaserTarget", "TimeRevert", "FlashBomb" });

			if (FeatureUpdateManager.SamuraiAndNinjaClasses)
			{
				abilitiesByType.Add("SpecialAbilities", new string[] { "FastLance", "NoMagic", "Samurai", "Kamikaze", "FakeLance", "Teleport", "HideMagic", "Invisible" });
				
				abilitiesByCareer.Add("samurai", new string[]{ "FastLance", "NoMagic", "Samurai", "Kamikaze" });
				abilitiesByCareer.Add("ninja", new string[]{ "FakeLance", "Teleport", "HideMagic", "Invisible"});
			}

			if (FeatureUpdateManager.NewMaps)
			{
				// The vampire career has no abilities, so lookups for it return an empty array.
				abilitiesByCareer.Add("vampire", new string[0]);
			}
		}

		public static bool HasAbility(string abilityName, List<Ability> abilities)
		{
			return abilities.Exists (x => x.name == abilityName);
		}
		
		/// <summary>
		/// Owning the ability already, or the ability being at level 0, is enough. Otherwise the
		/// ability one level lower in the same career's list must be owned; for example, a level 2
		/// ability needs the one at index 1 of that career's abilities.
		/// </summary>
		public static bool CanBuyAbility(string abilityName, List<Ability> abilities)
		{
			if (HasAbility(abilityName, abilities))
				return true;

			int level = Knight.GetAbilityLevel(abilityName);
			if (level == 0)
				return true;

			Knight.Career career = Knight.GetAbilityCareer(abilityName);
			string previousAbilityName = career.abilities[level - 1];

			return HasAbility(previousAbilityName, abilities);
		}

		public Abilities (string career, string[] names)
		{
			this.career = career;
			for(int i = 0; i < names.Length; i++)
			{
				// Each name gets one charge and a position equal to its index in names.
				abilities.Add(new Ability(names[i], 1, i));
			}
		}

		public Abilities (string career)
		{
			this.career = career;
		}

		public Abilities (string career, List<Ability> abilities)
		{
			this.career = career;
			// The list is kept by reference, so later changes the caller makes to it also show
			// here.
			this.abilities = abilities;
		}

		public Abilities Clone()
		{
			// Only the list is copied; both instances share the same Ability objects, so using an
			// ability in the clone also changes it in the original.
			return new Abilities(this.career, new List<Ability>(this.abilities));
		}

		public void RemoveAbilities()
		{
			this.abilities.Clear();
		}

		public void RemoveAbility(Ability a)
		{
			this.abilities.Remove(a);
		}

		public Ability GetAbility(string name, int position = -1)
		{
			// A position of -1 matches the first ability with this name at any position; Find
			// returns null when nothing matches.
			if (position == -1) {
				return this.abilities.Find(x=>x.name == name);
			}
			
			return this.abilities.Find(x=>x.name == name && x.position == position);

		}

		public Ability this[int index]
		{
			get
			{
				return this.abilities[index];
			}
		}

		public int Count
		{
			get{ return this.abilities.Count; }
		}

		public List<Ability> GetUsedAbilities()
		{
			List<Ability> result = new List<Ability>();
			foreach(Ability ab in this.abilities)
			{
				if (ab.IsUsed())
				{
					result.Add(ab);
				}
			}

			return result;
		}

		public static int GetAbilityPackSize(string name)
		{
			// Every pack holds one unit, whatever the name.
			return 1;
		}

		public static class Position
		{
			public const int InventoryIndex = 8;
		}

		public class Ability
		{
			public string name;
			public int amount;
			public int position;
			protected bool used;

			public Ability ()
			{
			}

			public Ability (string _name, int _amount, int _position = -1)
			{
				this.name = _name;
				this.amount = _amount;
				this.position = _position;
			}

			public void Use()
			{
				// A charge is spent only when one is left and the ability is not yet used; the
				// used flag stays set until ResetUsage.
				if (CanUse())
				{
					this.used = true;
					this.amount--;
				}
				// Clamps an amount that was already negative, such as one set directly through the
				// public field, back to 0.
				if (this.amount < 0)
				{
					this.amount = 0;
				}
			}

			public void ResetUsage()
			{
				// Only the used flag is cleared; spent charges are not restored.
				this.used = false;
			}
			
			public bool CanUse()
			{
				return (this.amount > 0) && (!IsUsed());
			}
			
			public bool IsUsed()
			{
				return this.used;
			}
		}

		public static string[] GetAbilityNamesByCareer (string careerName)
		{
			// Throws for a career that is not in the table, such as samurai when its feature flag
			// is off; otherwise returns a new array.
			return abilitiesByCareer[careerName].ToArray();
		}

		public static string[] GetAbilityNamesByType(string type)
		{
			return abilitiesByType[type].ToArray();
		}
		
		public static string GetAbilityTypeByName(string name)
		{
			foreach (string type in abilitiesByType.Keys)
			{
				foreach (string innerName in abilitiesByType[type])
				{
					if (innerName == name)
					{
						return type;
					}
				}
			}
			
			// A name that belongs to no type gives an empty string.
			return string.Empty;
		}
		
		public static string GetAbilityCareerByName(string name)
		{
			foreach (string careerName in abilitiesByCareer.Keys)
			{
				foreach (string innerName in abilitiesByCareer[careerName])
				{
					if (innerName == name)
					{
						return careerName;
					}
				}
			}
			
			return string.Empty;
		}

		public static int GetAbilityPositionByName(string name)
		{
			foreach (string type in abilitiesByType.Keys)
			{
				int counter = 0;
				foreach (string innerName in abilitiesByType[type])
				{
					if (innerName == name)
					{
						// The index counts within the ability's own type list and restarts at 0
						// for each type, so "Disarm" gives 3 in AttackingAbilities.
						return counter;
					}
					counter++;
				}
			}
			
			return -1;
		}

		public static string[] GetAbilitiesTypes()
		{
			return abilitiesByType.Keys.ToArray();
		}

		public static string[] GetAbilityNamesByCareerAndLevel(string careerName, int level, bool boss = false)
		{
			if (boss)
				return Abilities.abilityNames;

			List<string> result = abilitiesByCareer[careerName].ToList ();
			result.Shuffle (0, result.Count - 1);
			// Integer division: level 0 or 1 gives 1 ability, level 3 gives 2, and level 8 gives
			// 5.
			int countByLevel = 1 + Convert.ToInt32 (level / 2);

			string[] careerNames = Knight.GetCareersNamesExclude(careerName);

			// The other careers' abilities are appended unshuffled after the shuffled own list.
			// They are reached only when countByLevel exceeds the own career's count: level 8 with
			// four own abilities yields all four plus the first one of the next career.
			result.AddRange (abilitiesByCareer [careerNames [0]].ToList ());
			result.AddRange (abilitiesByCareer [careerNames [1]].ToList ());
			result.AddRange (abilitiesByCareer [careerNames [2]].ToList ());

			if (countByLevel < result.Count)
				result.RemoveRange (countByLevel, result.Count - countByLevel);

			return result.ToArray();
		}
		
		public static string[] GetAbilityNames(List<Ability> abilities)
		{
			var result = new string[abilities.Count];
			
			for (var i = 0; i < abilities.Count; i++)
			{
				result[i] = abilities[i].name;
			}
			
			return result;
		}
		
		public static string[] GetAllAbilityNames()
		{
			return Abilities.abilityNames;
		}
	}
}
