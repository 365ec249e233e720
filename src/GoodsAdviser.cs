/*
 * Advises the player about things they can afford. On each CD.updatePlayer event it checks that
 * crystals did not drop, that 300 s have passed since the last advice, that a knight exists, and
 * that the player has won at least 3 tournaments and reached level 3. It then collects up to four
 * suggestions: armor, magic, amulet and gold exchange. It drops empty ones and the one whose JSON
 * hash matches the last one shown, and queues one at random. Each advisor picks the affordable
 * item with the highest crystal price.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Model;

public class GoodsAdviser : MonoBehaviour
{
    /// <summary>
    /// Hash of the additionalData of the last queued suggestion, or 0 before any.
    /// </summary>
    private int lastNotificationHash = 0;
    private float periodNotification = 300.0f;
    
    /// <summary>
    /// Starting at -1 lets any non-negative balance pass the first drop check.
    /// </summary>
    private int oldPlayerCrystals = -1;
    /// <summary>
    /// Starting at -180 means advice can first appear 120 s after startup: at 100 s the gap is 280,
    /// under 300, at 120 s it is exactly 300.
    /// </summary>
    private float lastUpdateTime = -180.0f;

    /// <summary>
    /// When false, every gating check is skipped and a suggestion is made on each update.
    /// </summary>
    private bool checkRestiction = true;

    private void Start()
    {
        // Paired with the removal in OnDestroy, so a destroyed adviser is not called.
        CD.updatePlayer += CheckBestBuy;
    }

    private void OnDestroy()
    {
        CD.updatePlayer -= CheckBestBuy;
    }

    private void CheckBestBuy()
    {
        PlayerProfile playerProfile = CD.player;

        if(checkRestiction){
            int prevPlayerCrystals = oldPlayerCrystals;
            // Stores the new balance before the comparison, so a spend blocks only this update.
            // For example, 50 then 40 returns, and the next update at 40 passes.
            oldPlayerCrystals = playerProfile.crystals;
            if (playerProfile.crystals < prevPlayerCrystals)
                return;

            float deltaTime = Time.realtimeSinceStartup - lastUpdateTime;
            if (deltaTime < periodNotification)
                return;

            if (playerProfile.knight == null)
                return;

			if(playerProfile.personalSettings.GetWonTournament() < 3)
				return;//Show only after wining tournament

			if(playerProfile.experience.level < 3)
				return;
		}

        List<IngameNotification> notificationList = new List<IngameNotification>();
        notificationList.Add(GetArmorAdvise());
        notificationList.Add(GetMagicAdvise());
        notificationList.Add(GetAmuletAdvise());
        notificationList.Add(GetExchangeAdvise());

		// Equal JSON strings hash equally, so the same item encoded the same way is not suggested
		// twice in a row.
		List<IngameNotification> filteredList = notificationList.FindAll(a=>a!=null && a.additionalData.GetHashCode() != lastNotificationHash);

		if(filteredList.Count>0)
        {
			// Random.Range with int arguments excludes the upper bound, so every index is
			// possible.
			IngameNotification item = filteredList[UnityEngine.Random.Range(0, filteredList.Count)];
			IngameNotifications.Instance.AddToQueue(item);
            // The 300 s timer restarts only when something is queued.
            lastUpdateTime = Time.realtimeSinceStartup;

			lastNotificationHash = item.additionalData.GetHashCode();
        }
        oldPlayerCrystals = playerProfile.crystals;
    }

    private IngameNotification GetArmorAdvise()
    {
        PlayerProfile player = CD.player;
		GoodsProviderServerShop provider = Model.ShopProviders.armorShop(Model.Armor.Type.Count, player.knight.career, player.knight.level) as GoodsProviderServerShop;

        if (!provider.IsExpired())
        {
            // Only items with a crystal price that the player can afford in both gold and
            // crystals.
            List<GoodsProvider.Item> items = provider.goods.FindAll( item => (item.priceCrystals > 0) && (player.gold >= item.priceGold) && (player.crystals >= item.priceCrystals));
    
            if (items.Count > 0)
            {
                // y - x sorts by crystal price from highest to lowest, so prices 30, 10, 50 give
                // 50 first.
                items.Sort((GoodsProvider.Item x, GoodsProvider.Item y) => { return y.priceCrystals - x.priceCrystals; });
                GoodsProvider.Item bestArmor = items[0];
                
                return new IngameNotification(Locale.T("best_buy_enough_money", string.Empty),
					string.Empty,
                    IngameNotification.Type.BEST_ARMOR,
                    MiniJSON.JsonEncode(bestArmor),
					IngameNotification.Action.None);
            }            
        }
        return null;
    }

    private IngameNotification GetMagicAdvise()
    {
        PlayerProfile player = CD.player;
        MagicShopProvider provider = Model.ShopProviders.magicShop();
        // Locked abilities are also excluded.
        List<MagicShopProvider.Item> items = provider.abilitiesToBuy.FindAll(item => (item.locked == false) && (item.priceCrystals > 0) && (player.gold >= item.priceGold) && (player.crystals >= item.priceCrystals));
        
        if (items.Count > 0)
        {
            items.Sort((MagicShopProvider.Item x, MagicShopProvider.Item y) => { return y.priceCrystals - x.priceCrystals; });
            MagicShopProvider.Item bestMagic = items[0];

            return new IngameNotification(Locale.T("best_buy_enough_money", Locale.T("ability_title__" + bestMagic.ability)),
				string.Empty,
                IngameNotification.Type.BEST_MAGIC,
                MiniJSON.JsonEncode(bestMagic),
                IngameNotification.Action.None);
        }
        return null;
    }

    private ServerShopProvider.Item GetServerShopAdvise(List<string> inNames)
    {
        // No advice while the server shop data is expired.
        if ( ShopProviders.ServerProvider.isExpired ) return null;

        PlayerProfile player = CD.player;
        List<ServerShopProvider.Item> bestBuys = new List<ServerShopProvider.Item>();

        foreach (ServerShopProvider.ShopTab tab in ShopProviders.ServerProvider.tabs)
        {
            foreach (ServerShopProvider.Item item in tab.items)
            {
                // Skips items sold for real money and keeps only productIds from inNames, across
                // all tabs.
                if (string.IsNullOrEmpty(item.priceReal) && player.crystals >= item.priceCrystals && item.priceCrystals > 0 && player.gold >= item.priceGold && inNames.Exists(name => name == item.productId))
                {
                    bestBuys.Add(item);
                }
            }
        }

        if (bestBuys.Count > 0)
        {
            bestBuys.Sort((ServerShopProvider.Item x, ServerShopProvider.Item y) => { return y.priceCrystals - x.priceCrystals; });
            return bestBuys[0];
        }

        return null;
    }

    private IngameNotification GetAmuletAdvise()
    {
        List<string> fullProductNameList = new List<string>() { "GoldBoost", "Health", "MagicSlot", "ExperienceBoost" };
        // These ids get the upgrade message instead of the purchase message.
        List<string> shortProductNameList = new List<string>() { "ExperienceBoostUpgrade", "GoldBoostUpgrade" };

        List<string> allList = new List<string>(fullProductNameList);
        allList.AddRange(shortProductNameList);

        ServerShopProvider.Item bestAmulet = GetServerShopAdvise(allList);
        if (bestAmulet != null)
        {
            string msg = shortProductNameList.Exists(name => name == bestAmulet.productId) ? Locale.T("best_amulet_upgrade_enough_money", bestAmulet.description) : Locale.T("best_amulet_enough_money", bestAmulet.description);
            return new IngameNotification(msg, string.Empty, IngameNotification.Type.BEST_AMULET, MiniJSON.JsonEncode(bestAmulet), IngameNotification.Action.None);
        }
        return null;
    }

    private IngameNotification GetExchangeAdvise()
    {
        
        // Exchange advice appears only when gold is 20 or less.
        if (CD.player.gold > 20)
            return null;

        List<string> exchangesList = new List<string>();
        exchangesList.Add("Exchange");
        ServerShopProvider.Item bestAmulet = GetServerShopAdvise(exchangesList);

        if (bestAmulet != null)
        {
            return new IngameNotification(Locale.T("best_gold_enough_money_2"), string.Empty, IngameNotification.Type.BEST_GOLD, MiniJSON.JsonEncode(bestAmulet), IngameNotification.Action.None);
        }
        return null;
    }
}
