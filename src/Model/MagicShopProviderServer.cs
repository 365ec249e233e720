/*
 * Loads the magic shop's ability list from the server and answers later Fetch calls from memory
 * while isInitialized holds. Buy and Equip both run CheckAbilities and send the player's current
 * abilities as JSON, then call postAction when the server answers. Buy puts the chosen ability and
 * amount in the URL. Equip differs only in its URL and in the last GetResponse flag.
 */
using System;
using System.Collections.Generic;
using Model;
using static Model.Abilities;

namespace Model
{
	public class MagicShopProviderServer: MagicShopProvider
	{
		public class ShopResponse
		{
			public List<Item> items;
		}
		
		public class EquipRequest
		{
			public List<Ability> abilities = new List<Ability>();
		}
		
		public MagicShopProviderServer()
		{
		}
		
		public override void Fetch(System.Action postAction)
		{
			// If already initialized, postAction runs at once and no request is made.
			if (isInitialized)
			{
				postAction();
				return;
			}
			
			ServerQuery.SuccessAction<ShopResponse> onSuccess = (response, async) =>
			{
				abilitiesToBuy.Clear();
				abilitiesToBuy.AddRange(response.items);
				// The player's career is stored alongside the list it was fetched for.
				career = CD.player.career;
				postAction();
			};
				
			string url = ServerGameSettings.getMagicShopUrl();
			CD.serverQuery.StartCoroutine(CD.serverQuery.GetResponse(url, onSuccess, string.Empty, true));
		}
		
		public override void Buy(Item item, int amount, System.Action postAction)
		{
			// The whole current ability set is sent, not just the bought item, which travels in
			// the URL.
			EquipRequest request = new EquipRequest();
			CD.player.CheckAbilities();
			request.abilities.AddRange(CD.player.abilities);
			string json = MiniJSON.JsonEncode(request);
			ServerQuery.SuccessAction<PlayerProfile> onSuccess = (response, async) =>
			{
				postAction();
			};
				
			string url = ServerGameSettings.getMagicBuyUrl(item.ability, amount);
			CD.serverQuery.StartCoroutine(CD.serverQuery.GetResponse(url, onSuccess, json, true));
		}
		
		public override void Equip(System.Action postAction)
		{
			EquipRequest request = new EquipRequest();
			CD.player.CheckAbilities();
			request.abilities.AddRange(CD.player.abilities);
			string json = MiniJSON.JsonEncode(request);
			ServerQuery.SuccessAction<PlayerProfile> onSuccess = (response, async) =>
			{
				postAction();
			};
				
			string url = ServerGameSettings.getMagicEquipUrl();
			CD.serverQuery.StartCoroutine(CD.serverQuery.GetResponse(url, onSuccess, json, false));
		}

		/// <summary>
		/// Only career is cleared; abilitiesToBuy keeps its entries until the next successful fetch
		/// replaces them.
		/// </summary>
		public override void Reset()
		{
			career = "";
		}
	}
}
