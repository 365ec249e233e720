// Stands in for the Prime31 StoreKit plug-in: the store has no products and refuses every purchase, so nothing is ever bought.
using System;
using System.Collections.Generic;

namespace Prime31
{
	public class StoreKitBinding
	{
		public static void requestProductData(string[] productIdentifiers)
		{
			StoreKitManager.productListReceivedEvent(new List<StoreKitProduct>());
		}

		public static void purchaseProduct(string productIdentifier, int quantity)
		{
			StoreKitManager.purchaseFailedEvent("Purchases are not available");
		}
	}

	public class StoreKitManager
	{
		public static Action<List<StoreKitProduct>> productListReceivedEvent = delegate { };
		public static Action<StoreKitTransaction> purchaseSuccessfulEvent = delegate { };
		public static Action<string> purchaseFailedEvent = delegate { };
		public static Action<string> purchaseCancelledEvent = delegate { };
	}

	public class StoreKitEventListener
	{
	}

	public class StoreKitProduct
	{
		public string productIdentifier;
		public string formattedPrice;
	}

	public class StoreKitTransaction
	{
		public string productIdentifier;
		public string base64EncodedTransactionReceipt;
	}
}
