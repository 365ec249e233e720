/*
 * Holds armor item data and generates new pieces. GenerateItem scales the career's base HP by a
 * level curve, then rolls attack (lances only), durability and block from that scale with random
 * factors. The static constructor fills per-type hit coefficients that weight durability. Find
 * looks up a career by name and passes it to GenerateItem. Equality compares stats, level, type
 * and career, not identity.
 */
using System;
using UnityEngine;

namespace Model
{    
	public class Armor
	{
		public enum Type
		{
			Shield,
			Legs,
			Chest,
			Helm,
			Shoulder,
			Lance,
			Horse,
			Arms,
			Count,
			
			/// <summary>
			/// None shares Count's value 8, so the two compare equal; Body is 9, past the end of
			/// armorHitsCoefs.
			/// </summary>
			None = Count,
			Body
		}

		public enum Slot
		{
			/// <summary>
			/// Slot reuses Type's numbers, so casting Type.Lance gives MELEE and Type.Shield gives
			/// RANGE.
			/// </summary>
			MELEE = (int)Type.Lance,
			RANGE = (int)Type.Shield
		}


		public static readonly Type[] armorParts = { Type.Helm, Type.Shield, Type.Legs, Type.Chest, Type.Shoulder, Type.Lance, Type.Horse };

		public Type armorType;
		public ArmorSet armorSet;
		public String career;
		public int level;

		public int block;
		public int durability;
		public int attackMin;
		public int attackMax;

		public int endurance;
		public int hpBonus;
		public int crit;
		public int colorMode;
		public String color;
		public String locked;
		public string materialName;

		/// <summary>
		/// Sized by Count. Lance, Horse and Arms are not set in the static constructor, so they
		/// keep 0 and their durability always rounds to 0.
		/// </summary>
		public static float[] armorHitsCoefs = new float[(int)Type.Count];
		public static float ArmorPower = 0.7f;
		public static float ArmorAttack = 1.2f;

		static Armor()
		{
			armorHitsCoefs[(int)Type.Chest] = 0.4f;
			armorHitsCoefs[(int)Type.Shoulder] = 0.4f;
			armorHitsCoefs[(int)Type.Legs] = 0.4f;
			armorHitsCoefs[(int)Type.Helm] = 0.4f;
			armorHitsCoefs[(int)Type.Shield] = 1.8f;
		}

		public static Type GetTypeByName(string name)
		{
			switch (name)
			{
				case "Body":
					return Model.Armor.Type.Chest;
				case "Head":
					return Model.Armor.Type.Helm;
				case "Legs":
					return Model.Armor.Type.Legs;
				case "Shield":
					return Model.Armor.Type.Shield;
				case "Shoulder":
					return Model.Armor.Type.Shoulder;
				default:
					throw new Exception("Unknown equipment type: " + name);
			}
		}

		public bool isLocked {
			get {
				// Any non-empty locked string counts as locked.
				return !String.IsNullOrEmpty(locked);
			}
		}
		
		
		public bool IsCompatible(Knight.Career career)
		{
			return career.name == this.career;
		}

		public string GetMaterialName() {
			return materialName;
		}

		public Color GetArmorColor()
		{
			return ColorConverter.StringToColor(this.color);
		}


		public Armor Clone() {
			return (Armor)this.MemberwiseClone();
		}

		public static Armor Find(string career, Type type, int level) {
			return GenerateItem(type, Knight.careers[career], level);
		}

		public static Armor GenerateItem(Type armor, Knight.Career itemCareer, int level)
		{
			float itemPower = ArmorPower;
			float itemAttack = ArmorAttack;
			// itemPower by level: 0→0.1, 1→0.2, 2→0.3, 3→0.5, 4 and up→0.7. itemAttack: 1 or
			// below→4, 2→2, otherwise 1.2.
			if (level < 3)
			{
				itemPower = 0.1f + 0.1f * level;
			}
			if (level == 3)
			{
				itemPower = 0.5f;
			}

			if (level <= 1)
			{
				itemAttack = 4f;
			}
			if (level == 2)
			{
				itemAttack = 2;
			}
			// Example: nextLevelPerCent 1.1, level 2, baseHp 100 and power 0.3 give 1.21*100*0.3 =
			// 36.3.
			float trimMultiplier = Mathf.Pow(itemCareer.nextLevelPerCent, level) * itemCareer.baseHp * itemPower;

			Armor armorEquip = new Model.Armor();

			armorEquip.armorType = armor;
			armorEquip.level = level;
			armorEquip.career = itemCareer.name;
			// The material tier cycles 1 to 4 every five levels: levels 1–5→1, 6–10→2, 21–25→1
			// again. Level 0 gives tier 1 because -1/5 truncates to 0.
			int armorMaterialLevel = ((level - 1) / 5 % 4) + 1;
			armorEquip.materialName = itemCareer.name + armorMaterialLevel + "_" + armor.ToString();

			if (armor == Type.Lance)
			{
				armorEquip.attackMin = Mathf.RoundToInt(trimMultiplier * itemCareer.minDamagePerCent * UnityEngine.Random.Range(0.6f, 0.7f) * itemAttack);
				armorEquip.attackMax = Mathf.RoundToInt(trimMultiplier * itemCareer.maxDamagePerCent * UnityEngine.Random.Range(0.6f, 0.7f) * itemAttack);
				// Keeps attackMin ≤ attackMax when the career's min percent or the separate random
				// rolls push min above max.
				if (armorEquip.attackMax < armorEquip.attackMin)
				{
					Utils.Swap(ref armorEquip.attackMax, ref armorEquip.attackMin);
				}
			}

			// itemPower is applied twice, because trimMultiplier already contains it.
			armorEquip.durability = Mathf.RoundToInt(trimMultiplier * armorHitsCoefs[(int)armor] * UnityEngine.Random.Range(0.8f, 1.0f) * itemPower * itemCareer.durabilityPercent);

			// The new system derives block from the average damage at this level. The old one
			// ignores level and scales the absorb percent by a roll of 80 to 100. Lances get no
			// block in either system.
			if (FeatureUpdateManager.NewBlockSystem)
			{
				var averageDamage = (itemCareer.maxDamagePerCent + itemCareer.minDamagePerCent) * trimMultiplier * UnityEngine.Random.Range(0.8f, 1.0f) / 2f;
				if (armor == Type.Shield)
				{
					armorEquip.block = Mathf.RoundToInt(itemCareer.shieldAbsorbPerCent * averageDamage);
				}
				else if (armor != Type.Lance)
				{
					armorEquip.block = Mathf.RoundToInt(itemCareer.armorAbsorbPerCent * averageDamage);

				}
			}
			else
			{
				if (armor == Type.Shield)
				{
					armorEquip.block = Mathf.RoundToInt(itemCareer.shieldAbsorbPerCent * UnityEngine.Random.Range(80.0f, 100.0f));
				}
				else if (armor != Type.Lance)
				{
					armorEquip.block = Mathf.RoundToInt(itemCareer.armorAbsorbPerCent * UnityEngine.Random.Range(80.0f, 100.0f));
				}
			}



			return armorEquip;
		}

		public enum ArmorSet
		{
			NoSet = 0,
			Attack = 1,
			Hp = 2,
			Armor = 3,
			Snow,
			Rain,
			Wind
		}

		public static bool operator ==(Armor x, Armor y)
		{
			// object.Equals does the null checks without calling this operator again, which would
			// recurse.
			if (object.Equals(x, null) && object.Equals(y, null))
			{
				return true;
			}
			if (object.Equals(x, null) || object.Equals(y, null))
			{
				return false;
			}

			return x.attackMax == y.attackMax
				&& x.attackMin == y.attackMin
				&& x.block == y.block
				&& x.durability == y.durability
				&& x.level == y.level
				&& x.armorType == y.armorType
				&& x.career == y.career;
		}

		public static bool operator !=(Armor x, Armor y)
		{
			return !(x == y);
		}
	}
}
