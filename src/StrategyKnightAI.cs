/*
 * Drives a computer-controlled knight. The run, dismount, waiting, flash-bomb and salute state
 * methods each call MakeDecisions, which counts down three independent random timers; when one
 * expires it picks a lance aim, a shield position or an ability. Aims pass through MoveLance and
 * MoveShield, which map a 0–1 choice into the boss or normal coefficient range. Abilities are
 * picked either by scoring the Effect instances built in InitStrategy through FindAbility, or by
 * walking one combo chosen once from a fixed table; every use goes through UseAbility to the
 * round. InitStrategy must run before any state method, because it fills abilities, the boss
 * ranges and allowAttackAbilities.
 */
using UnityEngine;
using Model;
using Model.Effects;


public class StrategyKnightAI : StrategyKnight
{
    /// <summary>
    /// Largest vertical gap between our lance tip and the rival's shield at which AttackAvoidShield
    /// still steers away from the shield.
    /// </summary>
    const float defenceRange = 20f;
    /// <summary>
    /// Normalized aim heights from legs (0) up to helm (0.9); they feed MoveLance and MoveShield
    /// and fill attackPoints.
    /// </summary>
    const float helmDirection = 0.9f;
    const float shoulderDirection = 0.75f;
    const float chestDirection = 0.5f;
    const float legsDirection = 0f;

    /// <summary>
    /// Seconds until each kind of decision. Starting at 0 makes the lance and shield decide on the
    /// first MakeDecisions call; InitStrategy gives the ability timer a head start instead.
    /// </summary>
    protected float lanceDecisionDelay = 0f;
    protected float shieldDecisionDelay = 0f;
    protected float abilityDecisionDelay = 0f;

    /// <summary>
    /// Extra seconds added to every lance or shield reset, set only by the weather constructor.
    /// </summary>
    public float lanceRainDelay = 0f;
    public float shieldRainDelay = 0f;

	public bool isSmart = true;

	/// <summary>
	/// Rolled once in InitStrategy; while false no combo is ever searched, so UseSuperCombo and
	/// UseOffensiveCombo return false unless a combo is already set.
	/// </summary>
	protected bool allowAttackAbilities=false;
	protected float attackAbilitiesProbabilityBase=0.1f;

	protected float attackAbilitiesProbabilityBonus = 0f;

	/// <summary>
	/// Output ranges for MoveShield and MoveLance, the full 0–1 unless InitStrategy narrows them
	/// for a boss.
	/// </summary>
	float shieldCoefMax = 1f;
	float shieldCoefMin = 0f;
	float lanceCoefMax = 1f;
    float lanceCoefMin = 0f;
	/// <summary>
	/// Entry i is the aim for (Model.Armor.Type)i, since AttackBrokenArmor and DefendBrokenArmor
	/// cast the loop index to the armor type and index this array with it.
	/// </summary>
	float[] attackPoints = { shoulderDirection, legsDirection, chestDirection, helmDirection };

    protected int levelHandicap { get { return 1; } }
	/// <summary>
	/// Example: knightLevel 3 plus handicap 1 gives 2/4 = 0.5 s of random spread, or 0.125 s for a
	/// boss; the handicap keeps level 0 from dividing by zero.
	/// </summary>
	protected virtual float lanceDecisionPeriod { get { 
			float lancePeriod = (2f / (knightLevel + levelHandicap));
			float lancePeriodBoss = (0.5f / (knightLevel + levelHandicap));
			return knight.knight.knight.boss ? lancePeriodBoss:lancePeriod; 
		} }
	protected virtual float shieldDecisionPeriod { get { 
		
		float shieldPeriod = (6f / (knightLevel + levelHandicap));
		float shieldPeriodBoss = (1.5f / (knightLevel + levelHandicap));
		return knight.knight.knight.boss ? shieldPeriodBoss:shieldPeriod; 
	} }
	protected virtual float abilityDecisionPeriod { get { 
		
		// Example at level 1: 0.4 + 2/2 = 1.4 s for a normal knight, 0.2 + 1/2 = 0.7 s for a boss.
		float abilityPeriod = (0.4f + 2f / (knightLevel + levelHandicap));
		float abilityPeriodBoss = (0.2f + 1f / (knightLevel + levelHandicap));
		return knight.knight.knight.boss ? abilityPeriodBoss:abilityPeriod; 
	} }

	/// <summary>
	/// Floors added after the random part, so two decisions of one kind are never closer than these
	/// values (plus rain delay for lance and shield).
	/// </summary>
	protected virtual float minLanceDecisionDelay { get { return knight.knight.knight.boss ? 0.1f:0.2f; } }
	protected virtual float minShieldDecisionDelay { get { return knight.knight.knight.boss ? 0.2f:0.3f; } }
	protected virtual float minAbilityDecisionDelay { get { return knight.knight.knight.boss ? 0.1f:0.2f; } }

    /// <summary>
    /// Parallel to the model's ability list by index; slots with an empty name stay null and
    /// FindAbility skips them.
    /// </summary>
    Effect[] abilities;

    bool defensiveAbilityUsed;
    /// <summary>
    /// The combo in play and the position of its next step. Once a combo is set it is not searched
    /// again; it ends when the index reaches its length.
    /// </summary>
    string[] offensiveCombo;
    string[] superCombo;
    int offensiveComboIndex;
    int superComboIndex;

    public StrategyKnightAI()
    { 
        // The combo tables are reordered before any search, and FindSuperCombo and
        // FindOffensiveCombo take the first match in the resulting order.
        Utils.Shuffle(offensiveCombos, 0, offensiveCombos.Length - 1);
        Utils.Shuffle(superCombos, 0, superCombos.Length - 1);
    }

    public StrategyKnightAI(Weather weather)
    {
        if(weather.weatherType == Weather.WeatherType.Rain)
        {
            // Weather strength is cast to int and shifted by one; strength 2 gives 0.1 × 3 = 0.3 s
            // added to each lance and shield reset.
            lanceRainDelay = 0.1f * ((int)weather.strength + 1);
            shieldRainDelay = 0.1f * ((int)weather.strength + 1);
        }
        Utils.Shuffle(offensiveCombos, 0, offensiveCombos.Length - 1);
    }

	protected string TEST_ABILITY = null;
	// Debug AI feature
	protected bool UseTestAbility()
	{
		// The test ability is sent only once a round exists. While TEST_ABILITY is set this
		// returns true even without a round, so the ability stays pending until one appears.
		if (TEST_ABILITY == null)
			return false;

		if (round != null)
		{
			Model.Abilities.Ability ability = new Model.Abilities.Ability(TEST_ABILITY, 1);
			round.OnUseAbilityByOpponent(ability);
			TEST_ABILITY=null;
		}

		return true;
	}
    public override void InitStrategy(Knight knight)
    {
        base.InitStrategy(knight);
        // Matches the non-boss ability period without its random part, so the first ability
        // decision waits, for example, 1.4 s at level 1.
        abilityDecisionDelay = (0.4f + 2f / (knightLevel + levelHandicap));
        Abilities abilities = model.GetAbilities();
        this.abilities = new Effect[abilities.Count];
        // Looping to Count keeps this.abilities aligned slot for slot with the model's list.
        for (int i = 0; i != abilities.Count; i++)
        {
            string name = abilities[i].name;
            if (!string.IsNullOrEmpty(name))
            {
                this.abilities[i] = Effect.GetEffect(name);
            }
        }

		// A boss keeps its shield between legs and shoulder (0–0.75) and its lance between 0.1 and
		// 0.6 of the full travel.
		if (knight.knight.knight.boss)
		{
			shieldCoefMax = shoulderDirection;
			shieldCoefMin = 0f;
			lanceCoefMax = 0.6f;
			lanceCoefMin = 0.1f;
		}

		// Example: level 4 with no bonus gives 0.1 + 0.2 = 0.3, a 30% chance that this knight ever
		// searches for attack combos.
		if (Random.value < AbilitiesUsageProbability())
			allowAttackAbilities=true;
    }

	protected float AbilitiesUsageProbability()
	{
		return attackAbilitiesProbabilityBase + 0.05f*knightLevel + attackAbilitiesProbabilityBonus;
	}

    public override void StateRun()
    {
        base.StateRun();
        MakeDecisions();
    }

    public override void StateDismounted()
    {
        base.StateDismounted();
        MakeDecisions();
    }

    public override void StateWaitingForStart()
    {
        base.StateWaitingForStart();
        MakeDecisions();
    }

    protected void MakeDecisions()
    {
		// Special case for tutorial
		float timeScale = Time.timeScale;
		// The timers count in slowed time. A timeScale of 0 becomes 0.1 and then 0.2, so deltaTime
		// is divided by 0.2; a timeScale of 0.25 divides by 0.5; any timeScale of 0.5 or more
		// divides by 1.
		if (timeScale==0f)
			timeScale = 0.1f;
		timeScale *= 2f;
		// allow higher time acceleration
		if (timeScale > 1f)
			timeScale = 1f;


        lanceDecisionDelay -= Time.deltaTime/timeScale;
		if (lanceDecisionDelay < 0f)
		{
            MakeDecisionLance();
			// Example: a normal level-3 knight with no rain resets to between 0.2 and 0.7 s.
			lanceDecisionDelay = Random.value * lanceDecisionPeriod + minLanceDecisionDelay + lanceRainDelay;
        }

        shieldDecisionDelay -= Time.deltaTime/timeScale;
		if (shieldDecisionDelay < 0f)
		{
            MakeDecisionShield();
			shieldDecisionDelay = Random.value * shieldDecisionPeriod + minShieldDecisionDelay + shieldRainDelay;
        }

        abilityDecisionDelay -= Time.deltaTime/timeScale;
		if (abilityDecisionDelay < 0f)
		{
            MakeDecisionAbility();
			abilityDecisionDelay = Random.value * abilityDecisionPeriod + minAbilityDecisionDelay;
        }
    }

    public override void StateFlashBomb()
    {
        MakeDecisions();
        base.StateFlashBomb();
    }
 
    protected override void StateFlashBombStop()
    {
        MakeDecisions();
        base.StateFlashBombStop();
    }

    public override void StateSalut()
    {
        MakeDecisions();
        base.StateSalut();
    }

    protected virtual void MakeDecisionLance()
    {
        // Priority order: follow the shield when it is worth breaking, then aim at exposed armor,
        // otherwise avoid the rival's shield; the first that acts ends the decision.
        if (AttackShield())
            return;
        if (AttackBrokenArmor())
            return;
        AttackAvoidShield();
    }

    protected void AttackAvoidShield()
    {
        Vector3 rivShield = knight.rival.mesh.GetTransform(Model.Armor.Type.Shield).position;
        Vector3 lanceTip = knight.lanceTip.position;

        // While we have HeavyShield active, the lance goes straight to the helm.
        if (KnightUsed<HeavyShield>())
        {
            MoveLance(helmDirection);
            return;
        }
        // Aims away from the rival's shield height. Example: shield at 0.7 gives 0.7 − (0.5..0.8),
        // clamped to 0–0.2; shield at 0.3 gives 0.8–1.1, clamped to 0.8–1. When the tip is out of
        // range the lance is left where it is.
        if (Mathf.Abs(lanceTip.y - rivShield.y) < defenceRange)
        {
            float val = 0f;
            if (knight.rival.GetShieldDirection() > 0.5f)
            {
                val = Mathf.Clamp(knight.rival.GetShieldDirection() - Random.Range(0.5f, 0.8f), 0f, 1f);
            }
            else
            {
                val = Mathf.Clamp(knight.rival.GetShieldDirection() + Random.Range(0.5f, 0.8f), 0f, 1f);
            }

            MoveLance(val);
        }
    }

	public bool AttackShield()
	{
		Model.Effects.Environment e = new Environment(knight, knight.rival, round);
		// Compares the rival's best offensive mark with our best defensive mark in the same
		// Environment. Following the shield needs the rival's mark to be at least ours and our own
		// ArmorBreaking to be active.
		float rivOff = Effect.Max(knight.rival.knight.effects, (Effect eff) => eff.GetOffensiveMark(e));
		float ourDef = Effect.Max(knight.knight.effects, (Effect eff) => eff.GetDefensiveMark(e));
		if (rivOff < ourDef)
			return false;

		if (!KnightUsed<ArmorBreaking>())
			return false;

		knight.FollowMagnetShield();
		return true;
	}

    protected bool AttackBrokenArmor()
    {
        // On a 50% roll, scans armor types 0–3 in order and aims at the first removed piece that
        // is not the shield. Legs are skipped while our HeavyShield is active, unless the rival's
        // shield is also gone.
        if (Random.value < 0.5)
        {
            BattleKnight rivKnight = knight.rival.knight;
            for (int i = 0; i != 4; i++)
            {
                Model.Armor.Type armorType = (Model.Armor.Type)i;
                if (rivKnight.isArmorRemoved(armorType) && armorType!= Model.Armor.Type.Shield)
                {
                    if (!KnightUsed<HeavyShield>() || armorType != Model.Armor.Type.Legs || rivKnight.isArmorRemoved(Model.Armor.Type.Shield))
                    {
                        MoveLance(attackPoints[i]);
                        return true;
                    }
                }
            }
        }
        return false;
    }

    protected virtual void MakeDecisionShield()
    {
        if (AvoidShieldAttack())
            return;
        MoveShield(knight.rival.GetLanceDirection());
    }
    protected bool AvoidShieldAttack()
    {
        // Keeps the shield on the rival's lance unless the rival has ArmorBreaking or we are at or
        // below half health; it does the same when the rival runs two or more attacking effects.
        if (knight.rival.knight.GetEffects<ArmorBreaking>().Length == 0 && knight.knight.GetHitPointsPerCent() > 0.5f)
            return false;

        if (knight.rival.knight.GetEffects<AttackingEffect>().Length >= 2)
            return false;

        // Puts the shield half a turn away from the rival's lance, wrapping at 1; a lance at 0.8
        // gives 0.3.
        float val = (knight.rival.GetLanceDirection() + 0.5f) % 1f;
        MoveShield(val);
        return true;
    }

    protected bool DefendBrokenArmor()
    {
        float val = 0;
        int counter = 0;
        // On a 65% roll, the shield covers a removed piece only when exactly one of the four is
        // removed; zero or several removed pieces leave the decision to the caller.
        if (Random.value < 0.65f)
        {
            BattleKnight ourKnight = knight.knight;
            for (int i = 0; i != 4; i++)
            {
                Model.Armor.Type armorType = (Model.Armor.Type)i;
                if (ourKnight.isArmorRemoved(armorType))
                {
                    counter++;
                    val = attackPoints[i];
                }
            }
            if (counter == 1)
            {
                MoveShield(val);
                return true;
            }
        }
        return false;
    }

    protected virtual void MakeDecisionAbility()
    {
        // A screen's rider outside a round (round null) has no abilities to decide on.
        if (round == null || round.IsRoundFinished())
            return;

        Environment e = new Environment(knight, knight.rival, round);
        float rivDefMark = Effect.Max(knight.rival.knight.effects, (Effect eff) => eff.GetDefensiveMark(e));
        float rivOffMark = Effect.Max(knight.rival.knight.effects, (Effect eff) => eff.GetOffensiveMark(e));
        float ourDefMark = Effect.Max(knight.knight.effects, (Effect eff) => eff.GetDefensiveMark(e));

        // Order: defend if the rival outguns our defence, then repair, then super combo, then
        // offensive combo, then a low-health defence, and only if that last check fails, the test
        // ability.
        if (rivOffMark > ourDefMark && UseDefensiveAbility(e, rivOffMark))
            return;
        if (UseRepairAbility(e))
            return;
		// UseSuperCombo runs and may spend an ability before isSmart is read; isSmart only decides
		// whether the method returns here.
		if (UseSuperCombo() && isSmart)
			return;
        if (UseOffensiveCombo())
            return;
        if (IsLastChanceToUseDefensiveAbility())
        {
            // The offensive mark of 100 exceeds any realistic mark, so every ability with a
            // nonzero defensive mark scores 0.2. If the winner is Ghost, nothing is used.
            UseDefensiveAbility(e, 100, "Ghost");
        }else
		if (UseTestAbility()) return;
    }

    delegate float Predicate(Effect effect);

	bool KnightUsed<T>() where T : Effect
	{
		return knight.knight.GetEffects<T>().Length > 0;
	}
	bool RivalUsed<T>() where T : Effect
	{
		return knight.rival.knight.GetEffects<T>().Length > 0;
	}
	bool RivalUsedOnly<T>() where T : Effect
	{
		// True only when the rival has at most one effect in total and that effect is a T.
		return knight.rival.knight.GetEffects<Model.Effects.Effect>().Length <= 1 && knight.rival.knight.GetEffects<T>().Length > 0;
	}

	protected bool SpecialCase(Effect ability)
	{
		// The matching is done on the runtime class name, so these cases follow the Effect
		// subclass names exactly.
		string name = ability.GetType().Name;

		if (name == "HeavyShield")
		{
			if (RivalUsedOnly<Model.Effects.MagicShield>())
				return true;
		}
		if (name == "Ghost")
		{
			if (RivalUsedOnly<Model.Effects.MagicShield>())
				return true;
		}
		if (name == "TimeRevert")
		{
			// TimeRevert gets top priority only after the attack point is crossed, against two or
			// more attacking effects that include one of the listed ones.
			if (knight.rival.knight.GetEffects<AttackingEffect>().Length >= 2)
			if ( round.IsAttackPointCrossed())
			{
				// allow revert shield
				if (RivalUsed<Gallop>() ||
					RivalUsed<LongLance>() ||
					RivalUsed<LaserTarget>() ||
					RivalUsed<Model.Effects.Disarm>() ||

					RivalUsed<ArmorBreaking>()
					)
					return true;
			}
		}

		return false;
	}

    protected bool UseDefensiveAbility(Environment e, float rivalOffensiveMark, string ignore="")
    {
        // Score per ability, with special cases at 1. Example with a rival mark of 3: defensive
        // marks 2, 3 and 5 score 0.2, 1 and 0.5, so the exact match wins. A mark of 0 scores 0 and
        // is never chosen; the last return 0 is reached only if a comparison involves NaN.
        Effect ability = FindAbility((Effect effect) =>
                                     {
										float mark = effect.GetDefensiveMark(e);
										if (SpecialCase(effect))
											return 1f;
										if (mark == 0f)
                                            return 0;
                                        if (rivalOffensiveMark > mark)
                                            return 0.2f;
                                        if (rivalOffensiveMark == mark)
                                            return 1f;
                                        if (rivalOffensiveMark < mark)
                                            return 0.5f;
                                        return 0;
                                     });
        // After the attack point only TimeRevert may be used. An ignored winner makes this return
        // false without trying the next-best ability.
        if (ability != null &&(!round.IsAttackPointCrossed() || 
			ability.GetType().Name == "TimeRevert"))
        {
			if (ability.GetType().Name == ignore)
				return false;
            UseAbility(ability.GetType().Name);
            return true;
        }
        return false;
    }

    protected bool UseRepairAbility(Environment env)
    {
        // Uses the ability with the highest positive repair mark that is both available and usable
        // now; all marks at 0 use nothing.
        Effect ability = FindAbility((Effect effect) => effect.GetRepairMark(env));
        if (ability != null)
        {
			Debug.Log ("AI: UseRepairAbility "+ability);
            UseAbility(ability.GetType().Name);
            return true;
        }
        return false;
    }

	/// <summary>
	/// Combos are abandoned while our lance is broken or removed, or while either knight has a
	/// Ghost effect.
	/// </summary>
	protected bool CanAttack()
	{
		// lance is broken
		if (model.isArmorBroken(Model.Armor.Type.Lance) ||
			model.isArmorRemoved(Model.Armor.Type.Lance))
		{
			return false;
		}

		// i'm ghost
		if (model.GetEffects<Ghost>().Length>0)
			return false;
		// rival is ghost
		if (knight.rival.knight.GetEffects<Ghost>().Length>0)
			return false;

		return true;
	}

    protected bool UseSuperCombo()
    {
		if (!CanAttack())
			return false;

        // The search runs only before the attack point and only when attack abilities were
        // allowed; with no match superCombo stays null and the search repeats on later calls.
        if (superCombo == null && round && !round.IsAttackPointCrossed() && allowAttackAbilities)
        {
            FindSuperCombo();
        }
        if (superCombo != null && !round.IsAttackPointCrossed() && superComboIndex < superCombo.Length)
        {
            UseAbility(superCombo[superComboIndex]);
            superComboIndex++;
            return true;
        }
        return false;
    }

    protected bool UseOffensiveCombo()
    {
		if (!CanAttack())
			return false;

        if (offensiveCombo == null && round && !round.IsAttackPointCrossed() && allowAttackAbilities)
        {
            FindOffensiveCombo();
        }
        if (offensiveCombo != null && !round.IsAttackPointCrossed() && offensiveComboIndex < offensiveCombo.Length)
        {
            // The index advances even when the step is refused, so a blocked step is skipped
            // rather than retried, and the call still counts as the decision.
            if (BotCanUseThisAbilityNow(offensiveCombo[offensiveComboIndex]))
                UseAbility(offensiveCombo[offensiveComboIndex]);
           
				offensiveComboIndex++;
            
            return true;
        }
        return false;
    }

    private bool IsLastChanceToUseAbility()
    {
        float ourHealth = knight.knight.GetHitPointsPerCent();
        float rivalHealth = knight.rival.knight.GetHitPointsPerCent();
        // hp is how much the weaker knight has lost. Example: the lower health is 0.7, so hp is
        // 0.3 and this returns true whenever Random.value is below 0.6.
        float hp = 1f - Mathf.Min(ourHealth, rivalHealth);
        return Random.value * 0.5f - hp < 0f;
    }

    private bool IsLastChanceToUseDefensiveAbility()
    {
        if (!round || round.IsAttackPointCrossed())
            return false;

        float hp = knight.knight.GetHitPointsPerCent();

        // Below a quarter of our hit points, a coin flip decides each ability decision.
        return hp<0.25 && Random.value < 0.5f;
    }

	/// <summary>
	/// Entries run from multi-step combos down to single abilities; the reorder in the constructors
	/// decides which matching entry is taken.
	/// </summary>
	readonly string[][] offensiveCombos =
	{
		new string[] { "Gallop", "ExplodeLance", "HeavyShield", "Steal"},
		new string[] { "Gallop", "ExplodeLance", "LaserTarget", "Steal"},
		new string[] { "Gallop", "ExplodeLance", "LaserTarget"},
		new string[] { "Gallop", "ExplodeLance", "HeavyShield"},
		new string[] { "Gallop", "ExplodeLance", "FlashBomb"},
		new string[] { "Gallop", "ExplodeLance"},
		new string[] { "LongLance", "ExplodeLance"},
		new string[] { "Steal", "HeavyShield"},
		new string[] { "Steal", "LaserTarget"},
		new string[] { "Disarm", "HeavyShield"},
		new string[] { "Disarm", "LaserTarget"},
		new string[] { "Magnet", "MagicShield"},
		new string[] { "Steal"},
		new string[] { "Gallop"},
		new string[] { "ArmorBreaking"},
		new string[] { "Disarm"},
		new string[] { "ExplodeLance"},
		new string[] { "FlashBomb"},
		new string[] { "LongLance"},
		new string[] { "LaserTarget"},
		new string[] { "HeavyShield"},
		new string[] { "Invisible"},
	};
	readonly string[][] superCombos =
	{
		new string[] { "LaserTarget", "Disarm"},
		new string[] { "HeavyShield", "Steal"},
		new string[] { "LaserTarget", "Steal"},
		new string[] { "HeavyShield", "ArmorBreaking"},
		new string[] { "ExplodeLance", "Gallop", "LaserTarget"},
		new string[] { "MagicShield", "Magnet"},
		new string[] { "FlashBomb", "LongLance"},
		new string[] { "FlashBomb", "ExplodeLance"},
		new string[] { "HeavyShield", "Disarm"},
		new string[] { "LaserTarget", "Gallop"},
		new string[] { "LaserTarget", "ExplodeLance"},
		new string[] { "LaserTarget", "LongLance"},
	};

    protected void FindSuperCombo()
    {
        // Takes the first combo whose abilities are all available to the model and leaves
        // superCombo null when none qualifies.
        foreach (var combo in superCombos)
        {
            if (HasAllAbilities(combo))
            {
                superCombo = combo;
                break;
            }
        }
    }

    protected void FindOffensiveCombo()
    {
        foreach (var combo in offensiveCombos)
        {
            if (HasAllAbilities(combo))
            {
                offensiveCombo = combo;
                break;
            }
        }
    }

    protected bool HasAllAbilities(string[] abilitiesInCombo)
    {
        foreach (var ability in abilitiesInCombo)
        {
            if (model.GetAbilityForStrategyAI(ability) == null)
            {
                return false;
            }
        }
        return true;
    }

    protected void UseAbility(string name)
    {
        Model.Abilities.Ability ability = model.GetAbilityForStrategyAI(name);
        // A name the model does not return, or a missing round, makes this do nothing.
        if (round != null && ability != null)
            round.OnUseAbilityByOpponent(ability);
    }

    Effect FindAbility(Predicate pred)
    {
        Effect maxAbility = null;
        float maxValue = 0f;
        foreach (var effect in abilities)
        {
            if (effect == null)
                continue;
            Model.Abilities.Ability ability = model.GetAbilityForStrategyAI(effect.GetType().Name);
            float abilityMark = ability != null ? pred(effect) : 0f;
            // The first positive mark, or any higher one, raises maxValue even when
            // BotCanUseThisAbilityNow refuses that effect, so lower-scoring abilities after it can
            // no longer win.
            if ((maxAbility == null && abilityMark > 0f) || abilityMark > maxValue)
            {
                if(BotCanUseThisAbilityNow(effect))
                    maxAbility = effect;

                maxValue = abilityMark;
            }
        }
        return maxAbility;
    }

    protected bool BotCanUseThisAbilityNow(Effect effect)
    {
        return BotCanUseThisAbilityNow(effect.GetType().Name);
    }

    protected bool BotCanUseThisAbilityNow(string abilityName)
    {
		// Vetoes run in sequence and the first match refuses. Only TimeRevert survives once the
		// attack point is crossed, and nothing is allowed while either knight has Ghost or the
		// rival's lance is removed.
		if (abilityName == typeof(Model.Effects.HeavyShield).Name && knight.rival.knight.isArmorRemoved(Model.Armor.Type.Shield))
			return false;

		// avoid to use magnet effect
		if (abilityName == typeof(Model.Effects.LargeShield).Name)
		if (knight.knight.GetEffects<Magnet>().Length>0)
			return false;
		if (abilityName == typeof(Model.Effects.Magnet).Name)
		if (knight.knight.GetEffects<LargeShield>().Length>0)
			return false;

		if (knight.knight.isArmorRemoved(Model.Armor.Type.Shield))
		if (abilityName == typeof(Model.Effects.MagicShield).Name || 
			abilityName == typeof(Model.Effects.LargeShield).Name || 
			abilityName == typeof(Model.Effects.Magnet).Name)
		{
			return false;
		}

        if (knight.knight.GetEffects<Ghost>().Length > 0)
            return false;

		// TimeRevert is refused when the rival's lance is gone and the rival runs at most one
		// attacking effect.
		if (abilityName == typeof(Model.Effects.TimeRevert).Name &&
			knight.rival.knight.isArmorRemoved(Model.Armor.Type.Lance) &&
			knight.rival.knight.GetEffects<AttackingEffect>().Length <= 1)
		{
			return false;
		}

		// цель лазера? не защищаемся
		if (abilityName == typeof(Model.Effects.LargeShield).Name &&
			knight.rival.knight.GetEffects<LaserTarget>().Length > 0)
		{
			return false;
		}

		// использована граната? не защищаемся
		if (KnightUsed<FlashBomb>()) {
			if (abilityName == typeof(Model.Effects.HeavyShield).Name ||
				abilityName == typeof(Model.Effects.Magnet).Name ||
				abilityName == typeof(Model.Effects.MagicShield).Name ||
				abilityName == typeof(Model.Effects.Ghost).Name ||
				abilityName == typeof(Model.Effects.StoneArmor).Name) {
				return false;
			}
		}

		if (knight.rival.knight.GetEffects<Ghost>().Length > 0)
			return false;

		if (knight.rival.knight.isArmorRemoved(Model.Armor.Type.Lance))
            return false;

		// точка атаки на щите прошибла - поздно спасать что либо
		if (round.IsAttackPointCrossed() && abilityName != typeof(Model.Effects.TimeRevert).Name)
            return false;
        return true;
    }
    protected void MoveLance(float val)
    {
        // Example: for a boss (0.1–0.6), val 0.5 becomes 0.35.
        MoveLanceTo(Mathf.Lerp(lanceCoefMin, lanceCoefMax, val));
    }

    protected void MoveShield(float val)
    {
        MoveShieldTo(Mathf.Lerp(shieldCoefMin, shieldCoefMax, val));
    }
}
