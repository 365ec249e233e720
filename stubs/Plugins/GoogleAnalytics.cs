// Stands in for the Google Analytics v3 Unity plug-in: every call is logged, nothing is sent.
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour
{
	public void StartSession()
	{
		Debug.Log("[GoogleAnalyticsV3] StartSession");
	}

	public void StopSession()
	{
		Debug.Log("[GoogleAnalyticsV3] StopSession");
	}

	public void DispatchHits()
	{
		Debug.Log("[GoogleAnalyticsV3] DispatchHits");
	}

	public void LogScreen(string title)
	{
		Debug.Log("[GoogleAnalyticsV3] LogScreen " + title);
	}

	public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
	{
		Debug.Log("[GoogleAnalyticsV3] LogEvent " + eventCategory + " " + eventAction + " " + eventLabel + " " + value);
	}

	public void LogTransaction(TransactionHitBuilder builder)
	{
		Debug.Log("[GoogleAnalyticsV3] LogTransaction " + builder);
	}

	public void LogItem(ItemHitBuilder builder)
	{
		Debug.Log("[GoogleAnalyticsV3] LogItem " + builder);
	}
}

public class TransactionHitBuilder
{
	string transactionID;
	string affiliation;
	double revenue;
	double tax;
	double shipping;
	string currencyCode;

	public TransactionHitBuilder SetTransactionID(string transactionID)
	{
		this.transactionID = transactionID;
		return this;
	}

	public TransactionHitBuilder SetAffiliation(string affiliation)
	{
		this.affiliation = affiliation;
		return this;
	}

	public TransactionHitBuilder SetRevenue(double revenue)
	{
		this.revenue = revenue;
		return this;
	}

	public TransactionHitBuilder SetTax(double tax)
	{
		this.tax = tax;
		return this;
	}

	public TransactionHitBuilder SetShipping(double shipping)
	{
		this.shipping = shipping;
		return this;
	}

	public TransactionHitBuilder SetCurrencyCode(string currencyCode)
	{
		this.currencyCode = currencyCode;
		return this;
	}

	public override string ToString()
	{
		return transactionID + " " + affiliation + " revenue " + revenue + " tax " + tax + " shipping " + shipping + " " + currencyCode;
	}
}

public class ItemHitBuilder
{
	string transactionID;
	string name;
	string SKU;
	string category;
	double price;
	long quantity;
	string currencyCode;

	public ItemHitBuilder SetTransactionID(string transactionID)
	{
		this.transactionID = transactionID;
		return this;
	}

	public ItemHitBuilder SetName(string name)
	{
		this.name = name;
		return this;
	}

	public ItemHitBuilder SetSKU(string SKU)
	{
		this.SKU = SKU;
		return this;
	}

	public ItemHitBuilder SetCategory(string category)
	{
		this.category = category;
		return this;
	}

	public ItemHitBuilder SetPrice(double price)
	{
		this.price = price;
		return this;
	}

	public ItemHitBuilder SetQuantity(long quantity)
	{
		this.quantity = quantity;
		return this;
	}

	public ItemHitBuilder SetCurrencyCode(string currencyCode)
	{
		this.currencyCode = currencyCode;
		return this;
	}

	public override string ToString()
	{
		return transactionID + " " + name + " " + SKU + " " + category + " " + quantity + " x " + price + " " + currencyCode;
	}
}
