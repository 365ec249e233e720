/*
 * Serves the armor shop from a server reply cached in memory. Fetch reuses the cache until the
 * server-given lifetime runs out or the player's level changes, and otherwise requests a fresh
 * list. Buy, BuyOut, Rent, Sell and Equip each post the item's armor as JSON to their own URL
 * through the same reload path. Each of them therefore replaces the cached goods and inventory
 * with the server's answer before postAction runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Model;
// GoodsProviderServerShop
namespace Model
{
	public class GoodsProviderServerShop: GoodsProvider
	{
		public class Response
		{
			public PlayerProfile playerProfile;
			public List<Item> items;
			public ServerShopProvider.Item refreshShopProduct;
			public ServerShopProvider.Item upgradeShopProduct;
			public List<Item> inventory;
			public List<int> fullSetBonuses;
			public long remainTime;
		}
		
		/// <summary>
		/// Null means nothing is cached, and IsExpired then reports expiry.
		/// </summary>
		private Response data;
		/// <summary>
		/// The player level at the last fetch; a level change forces a refetch.
		/// </summary>
		private int level;
	
		public GoodsProviderServerShop()
		{
		}
		
		public override void Reset()
		{
			Log.Message("reset");
			data = null;
		}
		
		private void finishFetch(string url, System.Action postAction, string json = "")
		{
			ServerQuery.SuccessAction<Response> onSuccess = (response, async) =>
			{
				data = response;
				level = CD.player.experience.level;
				// The server's remainTime is in milliseconds and is converted to seconds, so 90000
				// becomes 90.
				remainTime = (float)data.remainTime / 1000.0f;
				lastRequestTime = Time.realtimeSinceStartup;
				refreshShopProduct = data.refreshShopProduct;
				upgradeShopProduct = data.upgradeShopProduct;
	
				goods.Clear();
				goods.AddRange(data.items);
				inventory.Clear();
				inventory.AddRange(data.inventory);
				fullSetBonuses = data.fullSetBonuses;

				postAction();
			};
		
			// The cache is dropped before the request, so until onSuccess fills it again IsExpired
			// stays true.
			Reset();				// reloading 
			CD.serverQuery.StartCoroutine(CD.serverQuery.GetResponse(url, onSuccess, json, true));
		}
		
		protected void ItemRoutine(string url, GoodsProvider.Item item, System.Action postAction)
		{
			string json = MiniJSON.JsonEncode(item.armor);
			finishFetch(url, postAction, json);
		}
		
		/// <summary>
		/// With remainTime 90 and lastRequestTime 100, at time 150 there are 40 seconds left and
		/// the cache is kept; at 190 the difference reaches 0 and the cache expires.
		/// </summary>
		public bool IsExpired()
		{
			return data == null 
				|| remainTime - (Time.realtimeSinceStartup - lastRequestTime) <= 0
				|| level != CD.player.experience.level;
		}
		
		public override void Fetch(System.Action postAction)
		{
			if (IsExpired())
			{
				string url = ServerGameSettings.getArmorShopUrl();
				finishFetch(url, postAction);
			}
			else
			{
				// Moves the reference point to now, keeping the same expiry moment: 90 at time 100
				// becomes 40 at time 150.
				remainTime -= Time.realtimeSinceStartup - lastRequestTime;
				lastRequestTime = Time.realtimeSinceStartup;
				
				postAction();	
			}
		}
		
		public override void Buy(Item item, System.Action postAction)
		{
			string url = ServerGameSettings.getArmorBuyUrl();
			ItemRoutine(url, item, postAction);
		}
		
        public override void BuyOut(GoodsProvider.Item item, System.Action postAction)
        {
            string url = ServerGameSettings.getArmorBuyOutUrl();
            ItemRoutine(url, item, postAction);
        }

        public override void Rent(Item item, System.Action postAction)
		{
			string url = ServerGameSettings.getArmorRentUrl();
			ItemRoutine(url, item, postAction);
		}

		public override void Sell(Item item, System.Action postAction)
		{
			string url = ServerGameSettings.getArmorSellUrl();
			ItemRoutine(url, item, postAction);		
        }
        
		public override void Equip(Item item, System.Action postAction)
		{
			string url = ServerGameSettings.getArmorEquipUrl();
			ItemRoutine(url, item, postAction);
		}
	}
}
