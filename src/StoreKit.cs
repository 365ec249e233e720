using System;
using System.Collections.Generic;
using Prime31;

/// <summary>
/// The game's purchase facade over the Prime31 StoreKit plug-in: loads the store prices of
/// products, buys a product, and reports every transaction through the static events. The store
/// decides; a purchase it refuses comes back as a failed or cancelled transaction.
/// </summary>
public class StoreKit
{
	public class Content
	{
		public string productId;
	}

	public delegate void StoreKitContentDelegate(Content content);
	public delegate void StoreKitDelegate(string productId);

	public static event StoreKitContentDelegate OnProvideContent = delegate { };
	public static event StoreKitDelegate OnFailedTransaction = delegate { };
	public static event StoreKitDelegate OnRestoreTransaction = delegate { };
	public static event StoreKitDelegate OnCancelledTransaction = delegate { };
	public static event Action<string> OnSendVerificationDataToServer = delegate { };

	public event Action OnUpdateProducts = delegate { };

	static StoreKit instance;
	static Dictionary<string, string> prices = new Dictionary<string, string>();

	public static StoreKit GetInstance()
	{
		if (instance == null)
		{
			instance = new StoreKit();
			StoreKitManager.productListReceivedEvent += instance.ProductListReceived;
			StoreKitManager.purchaseSuccessfulEvent += instance.PurchaseSuccessful;
			StoreKitManager.purchaseFailedEvent += instance.PurchaseFailed;
			StoreKitManager.purchaseCancelledEvent += instance.PurchaseCancelled;
		}
		return instance;
	}

	/// <summary>
	/// Asks the store for the products; their prices arrive later, and OnUpdateProducts tells of
	/// them.
	/// </summary>
	public static void LoadProductList(string[] productIds)
	{
		GetInstance();
		StoreKitBinding.requestProductData(productIds);
	}

	/// <summary>
	/// The store's price text of a loaded product, or null.
	/// </summary>
	public static string GetPriceAsString(string productId)
	{
		string price;
		prices.TryGetValue(productId, out price);
		return price;
	}

	public void BuyProduct(string productId)
	{
		StoreKitBinding.purchaseProduct(productId, 1);
	}

	public void ProvideContent(Content content)
	{
		OnProvideContent(content);
	}

	public void ProvideUpdateProduct()
	{
		OnUpdateProducts();
	}

	void ProductListReceived(List<StoreKitProduct> products)
	{
		foreach (var product in products)
		{
			prices[product.productIdentifier] = product.formattedPrice;
		}
		OnUpdateProducts();
	}

	/// <summary>
	/// The receipt goes to the server, which checks it before it grants anything.
	/// </summary>
	void PurchaseSuccessful(StoreKitTransaction transaction)
	{
		OnProvideContent(new Content() { productId = transaction.productIdentifier });
		OnSendVerificationDataToServer(transaction.base64EncodedTransactionReceipt);
	}

	void PurchaseFailed(string error)
	{
		OnFailedTransaction(error);
	}

	void PurchaseCancelled(string error)
	{
		OnCancelledTransaction(error);
	}
}
