/*
 * Resolves one lance hit of an attacker on a chosen armor slot of a defender and records the
 * outcome: miss, attack power, damage dealt, dismount and broken armor. Calculate runs the steps
 * in a fixed order and calls hooks on both knights before and after damage, so their effects can
 * change miss, critical or damage. Save and Load copy the outcome to and from a Hashtable.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

namespace Model
{
	public class RoundCalculator
	{
		public readonly BattleKnight attacker;
		public readonly BattleKnight defender;

		
		public RoundCalculator (BattleKnight attacker, BattleKnight defender, Armor.Type target)
		{
			this.attacker = attacker;
			this.defender = defender;
			this.target = target;
		}

		/// <summary>
		/// Armor.Type.Count means no target; damage and armor breaking are skipped for it.
		/// </summary>
		internal Armor.Type target = Armor.Type.Count;
		internal float critical = 1f;
		protected bool _miss = false;
		protected float attackPower; 
		protected bool knightDsimounted = false;
		protected float damageMade;
		protected int[] brokenArmorList = new int[(int)Armor.Type.Count];

		/// <summary>
		/// Setting true also clears the target, so a miss never damages armor.
		/// </summary>
		internal bool miss
		{
			get
			{
				return _miss;
			}
			set
			{
				if (value)
					target = Armor.Type.Count;
				_miss = value;
			}
		}

		public Hashtable Save() {
			Hashtable data = new Hashtable();
			data["target"] = (int)target;
			data["attackPower"] = attackPower;
			data["miss"] = _miss;
			data["knightDismounted"] = knightDsimounted;
			data["brokenArmorList"] = brokenArmorList;
			data["critical"] = critical;
			data["damageMade"] = damageMade;
			return data;
		}

		/// <summary>
		/// Reads numbers back as double and the broken list as an ArrayList, so the data must
		/// arrive in those types. miss is set through the property, so a true miss resets the
		/// target that was just loaded.
		/// </summary>
		public void Load(Hashtable data) {
			target = (Armor.Type)(int)(double)data["target"];
			attackPower = (float)(double)data["attackPower"];
			miss = (bool)data["miss"];
			knightDsimounted = (bool)data["knightDismounted"];
			brokenArmorList = Array.ConvertAll<object, int>((data["brokenArmorList"] as ArrayList).ToArray(), x => (int)(double)x);
			critical = (float)(double)data["critical"];
			damageMade = (float)(double)data["damageMade"];
		}
		
		#region round calculate

		public int healthBottlesUsed;

		//calculate imminent round
		public void Calculate()
		{
			// A lance with no damage, or a shield target with no hit points left, is an immediate
			// miss. The OnAttack and OnDefence hooks run before the miss check and before attack
			// power is computed, since they may set miss or raise critical.
			if (attacker.GetLanceDamage() == 0) 
			{
				miss = true;
				return;
			}
			
			if (target == Armor.Type.Shield && defender.GetArmorHitPoints(target) <= 0)
			{
				miss = true;
				return;
			}
			
			attacker.OnAttack(this);
			defender.OnDefence(this);
			
			if (this.miss)
			{
				return;
			}
			
			CalcAttackPower();
			CalcDamage();
		
			attacker.OnAfterAttack(this);
			defender.OnAfterDefence(this);
			
			CalcKnightDismounted();
			
			if (target != Armor.Type.Count && defender.isArmorBroken(target))
			{
				BreakArmor(target);
			}
		}

		public Armor.Type GetTarget()
		{
			return target;
		}

		/// <summary>
		/// If the slot's armor was removed before this hit, all damage goes to the knight.
		/// Otherwise the armor absorbs part of it. Under the new system, attack 100, block 50 and
		/// armor bonus 100 let up to 50 be blocked, but only 30 if 30 durability is left, so the
		/// armor takes 30 and the knight 70. Under the old system, block 50*100/10000 = 0.5 splits
		/// the hit 50/50.
		/// </summary>
		public void AddDamage(Armor.Type armorType, float coef)
		{
			if (defender.isArmorRemoved(armorType) && !IsArmorBroken(armorType))
			{
				AddKnightDamage(defender, GetAttackPower() * coef, critical);
			}
			else
			{
				Armor armor = defender.knight.armors[(int)armorType];

				// New block system works this way: block should not absorb more than armor durability left.
				// This block system introduces such thing as possible maximum block. Hit power left after maximum block will be taken by knight.
				if (FeatureUpdateManager.NewBlockSystem)
				{
					float hitPower = GetAttackPower() * coef;
					float maximumBlock = armor.block * defender.knight.bonus.armor / 100f;
					float durabilityLeft = defender.GetArmorHitPoints(armorType) - defender.damages[(int)armorType];

					if (maximumBlock > durabilityLeft)
						maximumBlock = durabilityLeft; // If block is more than armor durability, block should be decreased to armor durability. (otherwise, "A to B transformation" may be visible)

					float block = Mathf.Min(maximumBlock, hitPower);
					
					defender.AddEffect(new Model.Effects.Damage(armorType, block));
					AddKnightDamage(defender, hitPower - block, critical);
				}
				else
				{
					float block = Mathf.Clamp01(armor.block * defender.knight.bonus.armor / 10000f);
					defender.AddEffect(new Model.Effects.Damage(armorType, GetAttackPower() * coef * block));
					AddKnightDamage(defender, GetAttackPower() * coef * (1 - block), critical);
				}

			}
		}

		/// <summary>
		/// damageMade keeps the largest single amount. Zero or negative damage is raised to 1
		/// unless the defender has a StoneArmor effect; the damage goes to the knight passed in.
		/// </summary>
		protected void AddKnightDamage(BattleKnight knight, float amount, float critical)
		{
			if (amount > damageMade)
			{
				damageMade = amount;
			}

			if (amount <= 0 && defender.GetEffects<Model.Effects.StoneArmor>().Length == 0)
			{
				amount = 1;
				damageMade = amount;
			}

			knight.AddEffect(new Model.Effects.KnightDamage(amount, critical));
		}

		public int GetDamageMade()
		{
			return (int) damageMade;
		}
		
		/// <summary>
		/// A critical hit multiplies whatever critical the hooks already set by 1.5; e.g. lance 40,
		/// critical 1.5 and attack bonus 110 give 40*1.5*110/100 = 66.
		/// </summary>
		protected void CalcAttackPower ()
		{
			critical = attacker.knight.IsCriticalHit() ? critical*1.5f : critical;
			attackPower = (attacker.GetLanceDamage() * critical) * attacker.knight.bonus.attack / 100;
		}
		
		protected void CalcKnightDismounted()
		{
			knightDsimounted = defender.GetHitPoints() <= 0;
		}

		protected void CalcDamage()
		{
			if (target != Armor.Type.Count)
			{
				AddDamage(target, 1);
			}
		}

		/// <summary>
		/// Marks 1 if the armor was still on and 0 if it was already removed. Breaking a chest also
		/// breaks the arms, before the chest itself is removed.
		/// </summary>
		public void BreakArmor(Armor.Type armor)
		{
			int result = defender.isArmorRemoved(armor) ? 0 : 1;
			brokenArmorList[(int) armor] = result;
			if (armor == Armor.Type.Chest && result == 1) 
			{
				BreakArmor(Armor.Type.Arms);	
			}
			defender.RemoveArmor(armor);
		}

		public float GetAttackPower()
		{
			return attackPower;
		}

		public bool IsAnyArmorBroken()
		{
			foreach (int item in brokenArmorList)
			{
				if (item != 0)
					return true;
			}
			
			return false;
		}

		public int[] GetBrokenArmorList()
		{
			return brokenArmorList;
		}

		public bool IsKnightDismounted()
		{
			return knightDsimounted;
		}

		public bool Miss()
		{
			return miss;
		}
		
		public bool IsArmorBroken(Armor.Type armor)
		{
			return brokenArmorList[(int)armor] != 0;
		}
		#endregion
	}
}
