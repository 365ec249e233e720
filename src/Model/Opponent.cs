using Model;
using System.Collections.Generic;
using UnityEngine;

namespace Model {
public class Opponent {
	public int id;
	public long memberNo;
	public string name;
	public string rank = "Knight";
	public string career;
	public int hp;
	public int damage;
	public int rating;
	public int level = 1;
	public int maxAbilities;
	public List<Armor> armors;
	public List<Abilities.Ability> abilities = new List<Abilities.Ability>();
	public Knight.Bonus bonus = new Knight.Bonus();
	public bool isBot = false;
    public  List<string> amulets = new List<string>();

	public class AISkill
	{
		/**
		 * @desc период для принятия решения по поводу копья
		 */
		public float lanceDecisionPeriod;
		/**
		 * @desc период для принятия решения по поводу щита
		 */
		public float shieldDecisionPeriod;
		/**
		 * @desc период для принятия решения по поводу способностей (зелье, абилка некро, печиво)
		 */
		public float abilityDecisionPeriod;
		
		/**
		 * @desc минимальный период, за который он всегда принимает решение по поводу копья
		 */
		public float minLanceDecisionPeriod;
		/**
		 * @desc минимальный период, за который он всегда принимает решение по поводу щита
		 */
		public float minShieldDecisionPeriod;
		/**
		 * @desc минимальный период для принятия решения по поводу способностей (зелье, абилка некро, печиво)
		 */
		public float minAbilityDecisionPeriod;

	}
	
	public AISkill aiSkill;
	public bool isBoss = false;
	public bool isHorseTired = false;
	public bool enhanced = false;
	public int face;
	public int hair;

	public Knight GetKnight() {
		int i = 0;
		Armor[] armorCopies = new Armor[armors.Count];
		foreach(Armor armor in armors)
		{
			armorCopies[i] = armor.Clone();
			i++;
		}
		Knight result = new Knight(career, level, armorCopies);
		result.displayName = this.name;
		
		List<Abilities.Ability> newAbilities = new List<Abilities.Ability>();
		foreach (Abilities.Ability ability in abilities)
		{
			// Only abilities placed in the first maxAbilities slots are copied to the knight.
			if (ability.position < maxAbilities)
			{
				newAbilities.Add(new Abilities.Ability(ability.name, ability.amount, ability.position));
			}
		}
		Abilities newAbilitiesContainer = new Abilities(this.career, newAbilities);
		
		result.SetAbilities(newAbilitiesContainer);
		result.maxAbilities = maxAbilities;
		
		result.bonus = bonus;
		// Bonus hp is a percentage of hp, minus the knight's own hit points. With hp 200, bonus
		// 150 and 250 base points: 300 - 250 = 50.
		result.bonusHp = (int)(hp * bonus.hp/100.0f) - result.GetHitPoints();
		
		result.isHorseTired = isHorseTired;
		result.boss = isBoss;
		result.face = (KnightHead.FaceType)face;
		result.hair = (KnightHead.HairType)hair;
		result.enhanced = enhanced;
		return result;
	}

	public StrategyKnight GetStrategy()
	{
        if (aiSkill != null)
            return new StrategyKnightServerAI(aiSkill);

        // Without a server skill, higher levels decide faster. At level 10 the lance and shield
        // periods are 0.5 - 0.2 = 0.3 and the ability period is 0.4 + 2/15 ≈ 0.53. The minimum
        // periods stay 0.
        return new StrategyKnightServerAI(new AISkill
        {
            abilityDecisionPeriod = 0.4f + 2f/(level + 5),
            shieldDecisionPeriod = 0.5f - 0.4f*(float)level/20,
            lanceDecisionPeriod = 0.5f - 0.4f*(float)level/20
        });
	}
}
}
