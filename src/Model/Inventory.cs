using System.Collections.Generic;

namespace Model
{
	/// <summary>
	/// The armour the player owns in the local shop, which works without the server. Gold is
	/// paid and earned through the player's preferences.
	/// </summary>
	public class Inventory
	{
		static Inventory inventory = new Inventory();

		public List<Armor> items = new List<Armor>();

		public static Inventory GetInventory()
		{
			return inventory;
		}

		public static void BuyArmor(GoodsProvider.Item item)
		{
			CD.player.personalSettings.SpendGold(item.priceGold);
			inventory.items.Add(item.armor);
		}

		public static void SellArmor(GoodsProvider.Item item)
		{
			inventory.items.Remove(item.armor);
			CD.player.personalSettings.AddGold(item.priceGold);
		}

		/// <summary>
		/// Puts the armour on the player's knight in its slot.
		/// </summary>
		public static void EquipArmor(Armor armor)
		{
			Knight.GetKnight().armors[(int)armor.armorType] = armor;
		}
	}
}
