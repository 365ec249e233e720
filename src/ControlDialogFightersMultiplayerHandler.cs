/*
 * Sends a networked fight's events through the match's RoundState, so both players apply
 * abilities, hits and round ends from the same messages. Init subscribes four RoundState events
 * and OnDialogClose removes them. A player's ability use becomes a request. The echoed
 * OnPlayerUsedAbility or OnEnemyUsedAbility finds the ability by name and position on that side's
 * model and applies it through the base. Ending a round sends the round log, and the base
 * FinishRound runs only when OnRoundFinished comes back. When the match is disconnected, abilities
 * and round ends fall back to the base local behavior.
 */
using System.Collections;
using System.Collections.Generic;
using Model;
using static Model.Abilities;

public class ControlDialogFightersMultiplayerHandler : ControlDialogFighters {

    public override void Init(BattleKnight player, BattleKnight rival,
        StrategyKnight strategyLeft, StrategyKnight strategyRight, bool logBattle, bool salute)
    {
        base.Init(player, rival, strategyLeft, strategyRight, logBattle, salute);

        Match.Instance.RoundState.OnHitReceived += OnHitReceived;
        Match.Instance.RoundState.OnPlayerUsedAbility += OnPlayerUsedAbility;
        Match.Instance.RoundState.OnEnemyUsedAbility += OnEnemyUsedAbility;
        Match.Instance.RoundState.OnRoundFinished += OnRoundFinished;
    }

    protected override void OnDialogClose() {
        base.OnDialogClose();

        Match.Instance.RoundState.OnHitReceived -= OnHitReceived;
        Match.Instance.RoundState.OnPlayerUsedAbility -= OnPlayerUsedAbility;
        Match.Instance.RoundState.OnEnemyUsedAbility -= OnEnemyUsedAbility;
        Match.Instance.RoundState.OnRoundFinished -= OnRoundFinished;
    }

    /// <summary>
    /// left tells which knight attacked. True means the left knight hit the right one, and the left
    /// calculator is used.
    /// </summary>
    private void OnHitReceived(string armorName, bool left, Hashtable calcData,
        ArrayList attackerEffectsData, Hashtable defenderData)
    {
        Knight attacker;
        Knight defender;
        RoundCalculator calculator;
        if (left) {
            attacker = leftKnight;
            defender = rightKnight;
            calculator = GetLeftRoundCalculator();
        }
        else {
            attacker = rightKnight;
            defender = leftKnight;
            calculator = GetRightRoundCalculator();
        }
        Weapon weapon = attacker.view.GetComponentInChildren<Weapon>();
        Armor armor = null;
        // The armor piece is found by name among the defender's Armor children. If no name
        // matches, the hit is dropped: nothing is loaded and the view is not updated.
        foreach (Armor a in defender.view.GetComponentsInChildren<Armor>()) {
            if (a.name == armorName) {
                armor = a;
                break;
            }
        }
        if (armor != null) {
            // Load runs first, and the attacker's effects and the defender's armor and effects are
            // merged onto that loaded state before the view uses it.
            calculator.Load(calcData);
            calculator.attacker.MergeAttackerEffects(attackerEffectsData);
            calculator.defender.MergeArmorAndEffects(defenderData);

            UpdateHitView(calculator, armor, attacker);
        }
    }

    /// <summary>
    /// Only sends the request; the ability takes effect when OnPlayerUsedAbility comes back. When
    /// disconnected nothing is sent and the base applies the ability locally at once.
    /// </summary>
    public override bool OnUseAbilityByPlayer(Ability ability) {
        // When the left knight's strategy does not allow abilities, nothing is sent and false is
        // returned.
        if (leftKnight.strategy.CanUseAbilities()) {
            if (Match.Instance.IsDisconected) {
                return base.OnUseAbilityByPlayer(ability);
            }
            Match.Instance.RoundState.PlayerUseAbility(ability.name, ability.position);
            return true;
        }
        return false;
    }

    private void OnPlayerUsedAbility(string name, int position) {
        Ability ability = leftKnightModel.GetAbilities().GetAbility(name, position);
        // If the model's ability list has no match, the ability stolen by this knight is used when
        // its name and position both match.
        if (ability == null && leftKnightModel.stealAbility != null
            && leftKnightModel.stealAbility.name == name && leftKnightModel.stealAbility.position == position)
        {
            ability = leftKnightModel.stealAbility;
        }
        base.OnUseAbilityByPlayer(ability);
    }

    private void OnEnemyUsedAbility(string name, int position) {
        // Mirrors OnPlayerUsedAbility for the right knight, but applies the ability through the
        // opponent path.
        Ability ability = rightKnightModel.GetAbilities().GetAbility(name, position);
        if (ability == null && rightKnightModel.stealAbility != null
            && rightKnightModel.stealAbility.name == name && rightKnightModel.stealAbility.position == position)
        {
            ability = rightKnightModel.stealAbility;
        }
        base.OnUseAbilityByOpponent(ability);
    }

    /// <summary>
    /// When connected, this only reports the round log. The base FinishRound runs later from
    /// OnRoundFinished. During a revert nothing is sent.
    /// </summary>
    protected override void FinishRound() {
        if (Match.Instance.IsDisconected) {
            UnityEngine.Debug.LogError("WARNING if you see this message please check time revert");
            base.FinishRound();
            return;
        }
        if (!reverting) {
            Match.Instance.RoundState.RoundFinished(GetRoundLog());
        }
    }

    /// <summary>
    /// Reply to the RoundFinished report. It is ignored while a revert is running.
    /// </summary>
    private void OnRoundFinished() {
        if (!reverting) {
            base.FinishRound();
        }
    }

    protected override IEnumerator OnRevert() {
        return base.OnRevert();
    }

    /// <summary>
    /// Bundles both knights' loggers into the log sent at round end.
    /// </summary>
    protected RoundLog GetRoundLog() {
        return new RoundLog() { leftKnightLog = leftKnight.GetLogger(), rightKnightLog = rightKnight.GetLogger() };
    }
}
