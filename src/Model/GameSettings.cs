/*
 * Stores server-tunable balance values and models the armor shop. GameSettings keeps a static
 * key/value list, reads floats from it with defaults, and on update pushes them into each career's
 * hpPerCent and Armor's static power and attack. GoodsProvider defines shop operations that report
 * completion through a callback. GoodsProviderInventory offers owned armor of one type for sale or
 * equipping, GoodsProviderRandom generates armor to buy, and both price their items with
 * SetArmorPrice.
 */
using System;
using System.Collections.Generic;
using System.Globalization;


namespace Model
{
	public class GameSettings
	{
		private enum Keys {
			BaseBotHp,
			BotArmorPower,
			BotArmorAttack,
		}

		public string k;
		public string v;

		/// <summary>
		/// Static, so all readers share one list; it stays empty until UpdateSettings replaces it,
		/// and until then every getter returns its default.
		/// </summary>
		private static List<GameSettings> settings = new List<GameSettings>();

		/// <summary>
		/// Takes the first entry whose k equals the enum name and parses v with invariant culture,
		/// so "0.85" reads the same under any device locale; with no matching entry baseValue comes
		/// back unchanged.
		/// </summary>
		private static float GetFloat(Keys key, float baseValue)
		{
			var setting = settings.Find(x => x.k == key.ToString());
			float result = baseValue;
			if (setting != null)
			{
				float.TryParse(setting.v, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out result);
				return result;
			}

			return result;
		}

		private static float GetBaseBotHp()
		{
			return GetFloat(Keys.BaseBotHp, 0.7f);
		}

		private static float GetBotArmorPower()
		{
			return GetFloat(Keys.BotArmorPower, 0.7f);
		}

		private static float GetBotArmorAttack()
		{
			return GetFloat(Keys.BotArmorAttack, 1.1f);
		}

		/// <summary>
		/// A null list changes nothing. The list is stored before the getters run because they read
		/// from it; missing keys fall back to 0.7 base HP, 0.7 armor power and 1.1 armor attack.
		/// </summary>
		public static void UpdateSettings(List<GameSettings> serverSettings)
		{
			if (serverSettings == null)
				return;

			settings = serverSettings;

			float baseHp = GetBaseBotHp();
			foreach (var item in Knight.careers.Values)
			{
				item.hpPerCent = baseHp;
			}

			Armor.ArmorPower = GetBotArmorPower();
			Armor.ArmorAttack = GetBotArmorAttack();
		}
	}

	/// <summary>
	/// Subclasses fill goods, and each operation invokes postAction when it is done; Gold and
	/// Crystals default to the current player's balances.
	/// </summary>
	public abstract class GoodsProvider : ControlDialogAsync.IAsyncOperationResult
	{
		public class Item
		{
			public enum Quality
			{
				Epic,
				Rare,
				Common,
				SetDarkKing,
				SetNecromancer
			}

			public int priceGold;
			public int priceCrystals;
			public bool isEquipped;
			public string name = string.Empty;
			public Armor armor;
			public Quality quality;
		}

		public class GoodsList : List<Item>
		{
		}
			
		public GoodsList goods = new GoodsList();
		public GoodsList inventory = new GoodsList();
		public float lastRequestTime;
		public float remainTime;
		public List<int> fullSetBonuses;

		protected ServerShopProvider.Item refreshShopProduct;
		protected ServerShopProvider.Item upgradeShopProduct;

		protected bool canBuy;

		public string _error;

		public string error { get { return _error; } }

		public virtual ServerShopProvider.Item RefreshShopProduct { get { return refreshShopProduct; } }

		public virtual ServerShopProvider.Item UpgradeShopProduct { get { return upgradeShopProduct; } }

		public virtual int Gold { get { return CD.player.gold; } }
		
		public virtual int Crystals { get { return CD.player.crystals; } }
		
		public bool CanBuy { get { return canBuy; } }

		public abstract void Reset();
		public abstract void Fetch(Action postAction);
		public abstract void Buy(Item item, Action postAction);
		public abstract void Rent(Item item, Action postAction);
		public abstract void BuyOut(Item item, Action postAction);
		public abstract void Sell(Item item, Action postAction);
		public abstract void Equip(Item item, Action postAction);
	}
	
	public abstract class GoodsProviderFilter : GoodsProvider
	{
		protected Armor.Type armor;
		protected string career;
		protected int level;

		public GoodsProviderFilter (Armor.Type armor, string career, int level)
		{
			this.armor = armor;
			this.career = career;
			this.level = level;
		}
	}

	public class GoodsProviderInventory : GoodsProvider
	{
		private Armor.Type armor;
		
		/// <summary>
		/// Goods are built once here from owned armor of the requested type, so later inventory
		/// changes are not seen. Each item is priced for the knight's career and then cut to a
		/// fifth, e.g. 113 gold becomes RoundToInt(22.6) = 23.
		/// </summary>
		public GoodsProviderInventory (Armor.Type armor, Inventory inventory, Knight knight)
		{
			this.armor = armor;

			foreach(Armor item in inventory.items)
			{
				if(item.armorType == armor)
				{
					GoodsProvider.Item shopItem = new GoodsProvider.Item();
					shopItem.armor = item;	
					GoodsProviderRandom.SetArmorPrice(ref shopItem, knight.career.name);
					shopItem.priceGold = UnityEngine.Mathf.RoundToInt (shopItem.priceGold * 0.2f);
					shopItem.isEquipped = knight.IsEquipped(item);
					goods.Add(shopItem);
				}
			}
		}

		public override void Reset ()
		{
		}

		public override void Fetch (Action postAction)
		{
			postAction.Invoke ();
		}

		public override void Buy(Item item, Action postAction)
		{
			throw new System.NotSupportedException ();
		}

		public override void BuyOut (Item item, Action postAction)
		{
			throw new System.NotSupportedException ();
		}

		public override void Rent (Item item, Action postAction)
		{
			throw new System.NotSupportedException ();
		}

		public override void Sell (Item item, Action postAction)
		{
			Inventory.SellArmor(item);
			postAction.Invoke ();
		}

		public override void Equip (Item item, Action postAction)
		{
			Inventory.EquipArmor(item.armor);
			postAction.Invoke ();
		}

	}
	
	// is mock generator, which supposed to work until server is ready
	public class GoodsProviderRandom : GoodsProviderFilter
	{
		private const float ATTACK_PRICE = 6.0f;
		private const float HP_PRICE = 4.0f;
		
		private string[] careers = new string[] {
			"normal",
			"warlock",
			"alchemist",
			"paropank",
		};

		public GoodsProviderRandom (Armor.Type armor, string career, int level) : base(armor, career, level)
		{
		}

		public override void Reset ()
		{
		}
		
		/// <summary>
		/// Makes six candidates priced for the filter's career, then drops any whose armor equals,
		/// by ==, an inventory item, so goods can end up with fewer than six; the old list is
		/// replaced only after generation.
		/// </summary>
		public override void Fetch (Action postAction)
		{
			// generate goods list
			GoodsList items = new GoodsList();
			for (int i = 0; i < 6; i++) 
			{
				var newItem = new GoodsProvider.Item() { armor = GenerateItem() };
				SetArmorPrice(ref newItem, career);
				items.Add(newItem);
			}
			
			
			// check for items already owned
			PlayerProfile player = CD.player;
			
			Inventory inventory = Inventory.GetInventory();
			
			List<Item> availableItems = items.FindAll (i => inventory.items.Find(itemInInvetory => itemInInvetory == i.armor) == null);
			
			goods.Clear ();
			goods.AddRange (availableItems);
			
			// callback
			postAction.Invoke();
		}
		
		/// <summary>
		/// Chest, legs and helm are generated for the requested career; other types use a random
		/// career from the local list.
		/// </summary>
		private bool IsCareerRestricted()
		{
			return armor == Armor.Type.Chest ||
				armor == Armor.Type.Legs ||
				armor == Armor.Type.Helm;
		}
		
		private Armor GenerateItem ()
		{
			if (IsCareerRestricted ())
			{
				Knight.Career careerInfo = Knight.careers[career];

				return Armor.GenerateItem(armor, careerInfo, level);
			}
			else
			{
				Knight.Career careerInfo = Knight.careers[careers.RandomChoice()];
				return Armor.GenerateItem(armor, careerInfo, level);
			}
		}

		public override void Buy(Item item, Action postAction)
		{
			Inventory.BuyArmor(item);
			postAction.Invoke ();
		}

		public override void BuyOut (Item item, Action postAction)
		{
			throw new System.NotSupportedException ();
		}

		public override void Rent (Item item, Action postAction)
		{
			throw new System.NotSupportedException ();
		}
		
		public override void Sell (Item item, Action postAction)
		{
			throw new System.NotSupportedException ();
		}

		public override void Equip (Item item, Action postAction)
		{
			throw new System.NotSupportedException ();
		}

		/// <summary>
		/// Base price is mean attack times 6 plus durability times 4, e.g. attack 10..20 and
		/// durability 5 give 15*6 + 5*4 = 110. It is then scaled by block over the career's absorb
		/// percent times 0.01; lances and horses keep a factor of 1.
		/// </summary>
		public static void SetArmorPrice(ref GoodsProvider.Item item, string forCareer)
		{
			// Armor meant for a career other than the buyer's gets a crystal price of 1; a
			// matching career leaves priceCrystals as it was.
			if (forCareer != item.armor.career)
				item.priceCrystals = 1;
			Armor armor = item.armor;
			Model.Knight.Career career = Model.Knight.careers[forCareer];

			float price = (armor.attackMin + armor.attackMax) * 0.5f * ATTACK_PRICE;
			price += armor.durability * HP_PRICE;
			float personCoef = 1;
			if (armor.armorType == Armor.Type.Shield)
			{
				personCoef *= armor.block / career.shieldAbsorbPerCent * 0.01f;
			}
			else if (armor.armorType != Armor.Type.Lance && armor.armorType != Armor.Type.Horse)
			{
				personCoef *= (float)armor.block / career.armorAbsorbPerCent * 0.01f;
			}
			price *= personCoef;
			item.priceGold = UnityEngine.Mathf.RoundToInt(price);
		}
	}
}
