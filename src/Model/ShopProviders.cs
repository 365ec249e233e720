using System;
using UnityEngine;
using Model;
using Prime31;

#if UNITY_STANDALONE
#else
using StoreKitBinding = Prime31.StoreKitBinding;
using StoreKitEventListener = Prime31.StoreKitEventListener;
using StoreKitProduct = Prime31.StoreKitProduct;
using StoreKitTransaction = Prime31.StoreKitTransaction;
#endif


namespace Model
{
	public class ShopProviders
	{
		public delegate GoodsProvider ShopDelegate(Armor.Type armor, string career, int level);
		public delegate GoodsProvider InventoryDelegate(Armor.Type armor);
		public delegate MagicShopProvider MagicProviderDelegate();
		
		public static ShopDelegate armorShop;
		public static InventoryDelegate armorInventory;
		public static MagicProviderDelegate magicShop;
		
		private static bool _isLocal;
		
		private static GoodsProvider goodsProvider;
		private static MagicShopProvider magicProvider;
		private static ServerShopProvider serverProvider;
		
		public static GoodsProvider GetDefaultArmorShop()
		{
			return armorShop(Armor.Type.Helm, "normal", 1);
		}
		
		static public bool isLocalProvider
		{
			get { return _isLocal; }
		}

		public static void SetLocal()
		{
			_isLocal = true;
			armorShop = (armor, career, level) => {
				return new GoodsProviderRandom(armor, career, level);
			};
			armorInventory = armor => {
				return new GoodsProviderInventory(armor, Inventory.GetInventory(), Knight.GetKnight());
			};
			magicShop = () => {
				return new MagicShopProviderPlayer();
			};
		}
		
		private static GoodsProvider GoodsProvider
		{
			get
			{
				if (goodsProvider == null)
				{
					goodsProvider = new GoodsProviderServerShop();
				}
				return goodsProvider;
			}
		}
		
		private static MagicShopProvider MagicProvider
		{
			get
			{
				if (magicProvider == null)
				{
					magicProvider = new MagicShopProviderServer();
				}
				return magicProvider;
			}
		}
		
		public static ServerShopProvider ServerProvider
		{
			get
			{
				if (serverProvider == null)
				{
					serverProvider = new ServerShopProvider();
				}
				return serverProvider;
			}
		}

		public static void SetNetwork()
		{
			_isLocal = false;
			armorShop = (armor, career, level) => {
				return GoodsProvider;
			};
			armorInventory = armor => {
				return GoodsProvider;
			};
			magicShop = () => {
				return MagicProvider;
			};
		}

		static ShopProviders()
		{
			SetNetwork();
		}

	}
}
