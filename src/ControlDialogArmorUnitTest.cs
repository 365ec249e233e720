/*
 * Battle test harness that overwrites the generated knights' armor stats with values from an
 * ArmorConfiguration. Whenever the configuration's updateStats flag is set, it reapplies them and
 * restarts the round.
 */
using UnityEngine;

public class ControlDialogArmorUnitTest : ControlDialogBattleUnitTest
{
    public ArmorConfiguration armorConfiguration;

    /// <summary>
    /// Attack min and max get the same value, so the tested item has a fixed attack; id must be a
    /// valid index into knight.armors.
    /// </summary>
    private void SetStatsForItem(int id, ref Model.Knight knight, ArmorConfiguration.ShortStats stats)
    {
        knight.armors[id].attackMax = stats.attack;
        knight.armors[id].attackMin = stats.attack;
        knight.armors[id].block = stats.block;
        knight.armors[id].crit = stats.crit;
        knight.armors[id].durability = stats.durability;
        knight.armors[id].hpBonus = stats.hp;
    }

    private void SetStatsForLeftKnight(ref Model.Knight knight)
    {
        // Slot indices are 0 shield, 1 legs, 2 chest, 3 helm, 4 shoulder, 5 lance and 6 horse; the
        // right-knight method uses the same mapping, so a knight needs at least seven armor
        // entries.
        SetStatsForItem(3, ref knight, armorConfiguration.leftArmorStats.helmStats);
        SetStatsForItem(2, ref knight, armorConfiguration.leftArmorStats.chestStats);
        SetStatsForItem(1, ref knight, armorConfiguration.leftArmorStats.legsStats);
        SetStatsForItem(4, ref knight, armorConfiguration.leftArmorStats.shoulderStats);
        SetStatsForItem(5, ref knight, armorConfiguration.leftArmorStats.lanceStats);
        SetStatsForItem(6, ref knight, armorConfiguration.leftArmorStats.horseStats);
        SetStatsForItem(0, ref knight, armorConfiguration.leftArmorStats.shieldStats);
    }

    private void SetStatsForRightKnight(ref Model.Knight knight)
    {
        SetStatsForItem(3, ref knight, armorConfiguration.rightArmorStats.helmStats);
        SetStatsForItem(2, ref knight, armorConfiguration.rightArmorStats.chestStats);
        SetStatsForItem(1, ref knight, armorConfiguration.rightArmorStats.legsStats);
        SetStatsForItem(4, ref knight, armorConfiguration.rightArmorStats.shoulderStats);
        SetStatsForItem(5, ref knight, armorConfiguration.rightArmorStats.lanceStats);
        SetStatsForItem(6, ref knight, armorConfiguration.rightArmorStats.horseStats);
        SetStatsForItem(0, ref knight, armorConfiguration.rightArmorStats.shieldStats);
    }

    public override Model.Knight GenerateLeftKnight()
    {
        // Base generation runs first so the configured stats replace its armor values rather than
        // being replaced by them.
        Model.Knight knight = base.GenerateLeftKnight();
        SetStatsForLeftKnight(ref knight);
        return knight;
    }

    public override Model.Knight GenereteRightKnight()
    {
        Model.Knight knight = base.GenereteRightKnight();
        SetStatsForRightKnight(ref knight);
        return knight;
    }

    private void Update()
    {
        // Clearing the flag makes the update run once per request; the round dialog is closed
        // before Start sets up the round again with the edited knights.
        if(armorConfiguration.updateStats)
        {
            SetStatsForLeftKnight(ref leftKnight.knight);
            SetStatsForRightKnight(ref rightKnight.knight);
            armorConfiguration.updateStats = false;

            CloseRoundDialog();
            Start();
        }
    }
}
