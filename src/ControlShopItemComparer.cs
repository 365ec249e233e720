/*
 * Shows how a candidate item's stats differ from a currently held item. CompareItems builds a
 * difference item, and InitStatsCompare copies it into a StatsCompare panel that is created once
 * and reused on later Init calls.
 */
using UnityEngine;

using Model;

using System;

public class ControlShopItemComparer : MonoBehaviour
{
    public StatsCompare statsComparerPrefab;
	public SpriteText nameOfNewItem;

    private StatsCompare statsCompare;

    private Stats stats;

    private GoodsProvider.Item item;

    public void Init(GoodsProvider.Item item, GoodsProvider.Item newItem, bool isShop = true)
    {
        if (statsCompare == null)
        {
            statsCompare = MonoBeahaviourExtension.Instantiate<StatsCompare>(statsComparerPrefab);
            statsCompare.transform.parent = transform;
            statsCompare.transform.localPosition = new Vector3(107f, 59f, -3f);
        }

        this.item = newItem;

        InitStatsCompare(statsCompare, CompareItems(item, newItem));

        Layout layout = statsCompare.GetComponent<Layout>();
        if(layout != null)  layout.Refresh();

        statsCompare.Level.transform.localPosition = new Vector3(-1000f, 5.6f, -2f);   // hiding of level
    }
    
    private GoodsProvider.Item CompareItems(GoodsProvider.Item item, GoodsProvider.Item newItem)
    {
        GoodsProvider.Item difference = new GoodsProvider.Item();

        difference.armor = new Model.Armor();

        difference.armor.armorSet = newItem.armor.armorSet;
        difference.armor.armorType = newItem.armor.armorType;
        difference.armor.career = newItem.armor.career;
        
        // With no current item, the new item is compared against a default Armor.
        if (item == null)
        {
            item = new GoodsProvider.Item();
            item.armor = new Model.Armor();
        }
        
        difference.armor.level = newItem.armor.level - item.armor.level;

        // The player's attack sum is divided by the set-bonus factor, the old item's attack is
        // swapped for the new one's, and the change is scaled back and halved. This reduces to
        // factor * (new sum - old sum) / 2: with a 10% bonus, old 4+6 and new 6+10 give 1.1*6/2 =
        // 3.3, shown as 3.
        float setBonusAttackMod = 1f + CD.player.stats.setBonus.attack/100f;

        float oldAttack = CD.player.stats.attackMax + CD.player.stats.attackMin;
        oldAttack = oldAttack / setBonusAttackMod;

        float newBonusAttack = oldAttack - item.armor.attackMax - item.armor.attackMin + newItem.armor.attackMax + newItem.armor.attackMin;
        var attackDelta = setBonusAttackMod * (newBonusAttack - oldAttack)/2f;
        // Midpoints round away from zero, so 2.5 becomes 3 and -2.5 becomes -3.
        var attackDeltaRounded = Convert.ToInt32(Math.Round(attackDelta, 0, MidpointRounding.AwayFromZero));

        // Min is zeroed so InitStatsCompare's max minus min yields the attack delta itself.
        difference.armor.attackMin = 0;
        difference.armor.attackMax = attackDeltaRounded;

        float setBonusHP = 1f + CD.player.stats.setBonus.hp / 100f;
        // The HP difference is scaled by the HP set bonus the same way, without halving.
        var hp = (newItem.armor.hpBonus - item.armor.hpBonus) * setBonusHP;

        difference.armor.hpBonus = Convert.ToInt32(Math.Round(hp, 0, MidpointRounding.AwayFromZero));
        difference.armor.durability = newItem.armor.durability - item.armor.durability;
        difference.armor.endurance = newItem.armor.endurance - item.armor.endurance;
        difference.armor.block = newItem.armor.block - item.armor.block;
        difference.armor.crit = newItem.armor.crit - item.armor.crit;

        return difference;
    }
    
    private void InitStatsCompare(StatsCompare stats, GoodsProvider.Item item)
    {
        stats.level = item.armor.level;

        stats.attack = item.armor.attackMax - item.armor.attackMin;
        stats.hp = item.armor.hpBonus;
        stats.durability = 0;
        // Durability is not compared: the value is zeroed and its display deactivated.
        stats.Durability.gameObject.SetActiveRecursively(false);
        stats.block = item.armor.block;
        stats.crit  = item.armor.crit;
    }
}
