/*
 * Bot timing: the random spread and the floor of each lance, shield and ability decision timer
 * come from an AISkill instead of knight level and boss status.
 */
using UnityEngine;
using static Model.Opponent;

/// <summary>
/// Bot whose decision timing comes from an AISkill, with a 0.1 higher chance to allow combos.
/// </summary>
public class StrategyKnightServerAI : StrategyKnightAI {


	public StrategyKnightServerAI(AISkill skill)
	{
		// Adds 0.1 to the combo chance rolled once in InitStrategy; at level 4 it becomes 0.1 +
		// 0.2 + 0.1 = 0.4.
		attackAbilitiesProbabilityBonus = 0.1f;

		this.skill = skill;
	}

	private AISkill skill;

	
	protected override float abilityDecisionPeriod { get { 
			return skill.abilityDecisionPeriod;
	} }
	protected override float lanceDecisionPeriod { get { 
			return skill.lanceDecisionPeriod;
	} }
	protected override float shieldDecisionPeriod { get { 
			return skill.shieldDecisionPeriod;
	} }
	
	protected override float minLanceDecisionDelay { get { return skill.minLanceDecisionPeriod; } }
	protected override float minAbilityDecisionDelay { get { return skill.minAbilityDecisionPeriod; } }
	protected override float minShieldDecisionDelay { get { return skill.minShieldDecisionPeriod; } }
}
