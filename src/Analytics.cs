/*
 * Singleton component that forwards game events to a GoogleAnalyticsV3 tracker. The session starts
 * when the component is enabled, and on disable the pending hits are dispatched before the session
 * stops. Ruby spending is logged as events, and Android purchases as a transaction plus one item
 * hit.
 */
using UnityEngine;
using System;

public class Analytics : MonoBehaviour
{
	public void Awake() {
		// Awake stores the latest instance; Instance stays null until some Analytics object has
		// awoken.
		instance = this;
	}

	static Analytics instance = null;

	public static Analytics Instance {  get { return instance; } }

	public enum ItemType
	{
		Energy,
		Stamina,
		Armor,
		Amulet,
		Class,
		Gold,
		ShopRefresh,
	}
	
	private void OnEnable()
	{
		Debug.Log( "[Google Analytics] Starting session");
		google.StartSession();
	}
	
	private void OnDisable()
	{
		Debug.Log( "[Google Analytics] Stopping session");
		google.DispatchHits();
		google.StopSession();
	}

	public void LogRubySpending( ItemType itemType, int crystalsCount)
	{
		// Category "Ruby", action "Spending", the item type name as the label and the crystal
		// count as the value.
		google.LogEvent("Ruby", "Spending", itemType.ToString(), crystalsCount);
	}

	public void LogAndroidBuy( string transactionID, string sku, double price, string currencyCode)
	{
		// A purchase carrying this fixed transaction id gets a fresh GUID, so each such purchase
		// is logged under a distinct id.
		if (transactionID == "transactionId.android.test.purchased") {
			transactionID = System.Guid.NewGuid().ToString();
		}
		TransactionHitBuilder transaction = new TransactionHitBuilder()
			.SetTransactionID(transactionID);
		transaction.SetAffiliation("Google Play");
		transaction.SetRevenue(price);
		transaction.SetTax(0).SetShipping(0).SetCurrencyCode(currencyCode);
		string itemName= sku;
		// The first run of 2 to 4 digits in the SKU builds the item name: a SKU containing "500"
		// is named "500 Rubies + Bonus". With no such run, the SKU itself is used.
		string rubies_count=new System.Text.RegularExpressions.Regex("([0-9]{2,4})").Match(itemName).Value;
		if (!string.IsNullOrEmpty (rubies_count)) {
			itemName=rubies_count+" Rubies + Bonus";
		}
		ItemHitBuilder item = new ItemHitBuilder()
			.SetTransactionID(transactionID)
				.SetName(itemName)
				.SetSKU( sku)
				.SetCategory("Android In-Apps")
				.SetPrice(price)
				.SetQuantity(1);
		item.SetCurrencyCode(currencyCode);
		
		Debug.Log("[Google Analytics]: transactionID: " + transactionID + " sku: " + sku + " price: " + price + " currency: " + currencyCode);
		google.LogTransaction(transaction);
		google.LogItem(item);
	}

	public void LogRubySpendingByProductID( string productID, int crystalsCount ) {
		// Only three product ids are mapped; any other id logs nothing.
		switch (productID) {
		case "RefillPvpEnergy":
			LogRubySpending( ItemType.Energy, crystalsCount );
			break;
		case "RefillPveEnergy":
			LogRubySpending( ItemType.Stamina, crystalsCount );
			break;
		case "RefreshArmorShop":
			LogRubySpending (Analytics.ItemType.ShopRefresh, crystalsCount);
			break;
		}
	}

	public GoogleAnalyticsV3 google;
}
