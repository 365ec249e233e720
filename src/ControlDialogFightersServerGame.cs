/*
 * Works out hit results in a server PvP fight. Hits by the local (left) knight, and every hit when
 * the opponent is a bot, are worked out here with the base calculation. While the match is
 * connected, each such hit is also passed to the match's RoundState. Hits by a remote human
 * opponent produce no local result.
 */
using Model;
using UnityEngine;


public class ControlDialogFightersServerGame : ControlDialogFightersMultiplayerHandler
{
    public override void Init(Model.BattleKnight player, Model.BattleKnight rival, StrategyKnight strategyLeft, StrategyKnight strategyRight, bool logBattle, bool salute)
    {
        base.Init(player, rival, strategyLeft, strategyRight, logBattle, salute);
    }

    public override RoundCalculator CalculateHitResult(Armor armor, Weapon weapon)
    {
        // The left knight is the local player, so any weapon not owned by it belongs to the
        // opponent.
        bool isLocalPlayer = weapon.GetKnight() == leftKnight;
        MatchConfigureStateServerProtocol protocol = (MatchConfigureStateServerProtocol)Match.Instance.ConfigureState;

        // For a remote human opponent, null is returned and nothing is worked out locally.
        if (!isLocalPlayer && !protocol.IsBot())
        {
            return null;
        }

        RoundCalculator emulationResult = base.CalculateHitResult(armor, weapon);

        if (emulationResult == null)
            return null;

        // When disconnected the hit is not reported, but the result is still returned so the local
        // fight goes on.
        if (!Match.Instance.IsDisconected)
        {
            Match.Instance.RoundState.Hit(armor.name, isLocalPlayer, emulationResult.Save(), emulationResult.attacker.SaveEffectsAffectingAttacker(), emulationResult.defender.Save());
        }
        
        return emulationResult;
    }
}
