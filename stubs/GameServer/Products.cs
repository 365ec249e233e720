// Stands in for the lobby server's own goods: the bank, the amulets, the classes ("normal" is the player's normal_player) and the stamina and armour-shop services, bought through buff-buy.
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public static class Products
	{
		public static readonly JArray bank = JArray.FromObject(new[]
		{
			Item("gold_1000", 1000, 0, 10, null, "1000 gold"),
			Item("crystals_10", 10, 0, 0, "$0.99", "10 crystals"),
		});
		public static readonly JArray amulets = JArray.FromObject(new[]
		{
			Item("amulet_attack", 1, 300, 0, null, "Amulet of attack"),
			Item("amulet_armor", 1, 300, 0, null, "Amulet of armour"),
		});
		public static readonly JArray careers = JArray.FromObject(Member.abilities.Keys.Select(c => Item(c.Replace("_player", ""), 1, 500, 0, null, c + "\nLevel 1")));
		public static readonly JObject refresh = JObject.FromObject(Item("refresh_shop", 1, 0, 2, null, "New goods"));
		public static readonly JObject upgrade = JObject.FromObject(Item("upgrade_shop", 1, 0, 5, null, "Goods of the next level"));

		static object Item(string productId, int amount, int priceGold, int priceCrystals, string priceReal, string description)
		{
			return new { productId, amount, bonusAmount = 0, priceGold, priceCrystals, priceReal = priceReal ?? "", imageUrl = productId + ".png", description, availableInSec = 0 };
		}

		/// <summary>
		/// A product's price is for its listed amount; stamina is bought by the point, so its price
		/// is shared out over the amount asked. Real-money goods are bought through the store, not here.
		/// </summary>
		public static void Buy(Member m, string productId, int amount)
		{
			JToken product = bank.Concat(amulets).Concat(careers).Concat(new[] { refresh, upgrade }).FirstOrDefault(p => (string)p["productId"] == productId);
			JObject stamina = productId == "stamina_pve" ? (JObject)m.profile["staminaPve"] : productId == "stamina_pvp" ? (JObject)m.profile["staminaPvp"] : null;
			product = product ?? stamina?["refillProduct"];
			if (product == null || !string.IsNullOrEmpty((string)product["priceReal"]) || amount <= 0)
				throw new LobbyServer.Refused("unknown_product");
			int listed = (int)product["amount"];
			if (!m.Pay((int)product["priceGold"] * amount / listed, (int)product["priceCrystals"] * amount / listed))
				throw new LobbyServer.Refused("not_enough_money");
			if (stamina != null)
				stamina["used"] = Math.Max(0, (int)stamina["used"] - amount);
			else if (productId.StartsWith("gold_"))
				m.Earn(amount, 0);
			else if (productId.StartsWith("amulet_"))
				((JArray)m.knight["amulets"]).Add(productId + ";" + product["imageUrl"]);
			else if (productId == "refresh_shop" || productId == "upgrade_shop")
				m.shop = m.Shop();
			else
			{
				m.knight["career"] = productId == "normal" ? "normal_player" : productId;
				m.shop = m.Shop();
			}
		}
	}
}
