using System;
using System.Collections;
using System.Collections.Generic;
using Model;
using UnityEngine;
#if UNITY_STANDALONE
#else
using StoreKitBinding = Prime31.StoreKitBinding;
using StoreKitEventListener = Prime31.StoreKitEventListener;
using StoreKitProduct = Prime31.StoreKitProduct;
using StoreKitTransaction = Prime31.StoreKitTransaction;
#endif

public class ServerShopProvider: ControlDialogAsync.IAsyncOperationResult
{
	public class Items: List<Item> {}
	public class Tabs: List<ShopTab> {}

	public string _error;

	public int gold;
	public int crystals;
	public Tabs tabs = new Tabs();
	
	
	public class Item
	{
		public string productId;
		public int amount;
		public int bonusAmount;
		public int priceGold;
		public int priceCrystals;
		public string priceReal;
		public string imageUrl;
		public string description;
		public int availableInSec;
	}
	
	public class ShopTab
	{
		public string name;
		public string description;
		public string imageUrl;
		public Items items = new Items();
	}
	
	class ShopResponse
	{
		public Tabs tabs;
	}

	public class BuffBuyResponse 
	{
		public PlayerProfile playerProfile;
	}

	public class MoneyStatsResponse
	{
		public int crystalFree;
		public int crystalPurchased;
		public int goldFree;
		public int goldPaid;
		public int endurancePvpPaid;
		public int endurancePvePaid;
	}

	public class MoneyBalanceResponse
	{
		public PlayerProfile playerProfile;
		public MoneyStatsResponse money;
	}

	public bool isExpired = false;
	
	private BuyLineItemHandler buyHandler = new BuyLineItemHandler(null, null, null);

	public string error
	{
		get {
			return _error;
		}
	}

	#region IAsyncOperationResult implementation
	
	
	private bool waitingForTransaction = false;
	private string receipt;

	void Connect() {
		Close();
		StoreKit.OnProvideContent += this.OnProvideContent;
		StoreKit.OnFailedTransaction += this.OnTransactionUpdate;
		StoreKit.OnRestoreTransaction += this.OnTransactionUpdate;
		StoreKit.OnCancelledTransaction += this.OnTransactionUpdate;
		StoreKit.OnSendVerificationDataToServer += this.OnProvideContentAndroid;
		Debug.Log("Register OnSendVerificationDataToServer");
	}

	public void Close() {
		StoreKit.OnProvideContent -= this.OnProvideContent;
		StoreKit.OnFailedTransaction -= this.OnTransactionUpdate;
		StoreKit.OnRestoreTransaction -= this.OnTransactionUpdate;
		StoreKit.OnCancelledTransaction -= this.OnTransactionUpdate;
		StoreKit.OnSendVerificationDataToServer -= this.OnProvideContentAndroid;
		Debug.Log("Unregister OnSendVerificationDataToServer");
	}

	private void OnTransactionUpdate(string productId)
	{
		waitingForTransaction = false;
	}

	private void OnProvideContent(StoreKit.Content content) {
	}

	private void OnProvideContentAndroid(string productDetail)
	{
		Debug.Log("OnProvideContentAndroid");
		waitingForTransaction = false;
		string productDetailWithOutBarck = productDetail.Replace("\\\\\\", "\\");
		ReceiptQueue queue = new ReceiptQueue();
		queue.Add(productDetailWithOutBarck);
	}

	public void LogTransactionAndroid(string productDetail)
	{
		Debug.Log("[ServerShopProvider]: LogTransaction: " + productDetail);
		AndroidItem item =  MiniJSON.JsonDecode<AndroidItem>(new AndroidItem(), productDetail);
		if (item != null) {
			string androidItemData = item.signedData;
			AndroidInappData productItem =  MiniJSON.JsonDecode<AndroidInappData>(new AndroidInappData(), androidItemData);
			if (productItem != null) {
				AndroidInnapPriceData innapData = AndroidMarketFacade.getProductDetails(productItem.productId);
				if (innapData != null) {
					Analytics.Instance.LogAndroidBuy(productItem.orderId, productItem.productId, innapData.price, innapData.currencyCode);
					return;
				}
			}
		}
		LogTransactionError();
	}

	public class AndroidItem {
		public string signedData;
		public string signature;
	}
	
	public class AndroidInappData {
		public string packageName;
		public string orderId;
		public string productId;
		public string developerPayload;
		public int purchaseTime;
		public int purchaseState;
		public string purchaseToken;
	}

	protected void LogTransactionError() {
		UnityEngine.Debug.Log("[ServerShopProvider]: Can't log Android transaction");
	}

	public void Fetch(string shopUrl, System.Action postAction)
	{
		ServerQuery.SuccessAction<ShopResponse> onSuccess = (response, async) =>
		{
			gold = CD.player.gold;
			crystals = CD.player.crystals;
			tabs = response.tabs;
			isExpired = false;
			postAction();
		};
	
		CD.serverQuery.StartCoroutine(CD.serverQuery.GetResponse(shopUrl, onSuccess, string.Empty, true));	
	}
	
	public void Buy(Item item, System.Action postAction)
	{
		if (!String.IsNullOrEmpty(item.priceReal))
		{
			BuyDalroLiaItem(item, postAction);
		}
		else
		{
			// heals, power factors, for gold or crystals
			BuyBuffItem(item, postAction);
		}
	}

	private void BuyBuffItem(Item item, System.Action postAction)
	{
		string url = ServerGameSettings.getBuffBuyUrl(item.productId, item.amount);
		ServerQuery.SuccessAction<BuffBuyResponse> onSuccess = (response, async) =>
		{
			gold = CD.player.gold;
			crystals = CD.player.crystals;
			postAction();
		};
		CD.serverQuery.StartCoroutine(CD.serverQuery.GetResponse<BuffBuyResponse>(url, onSuccess, string.Empty, true));
	}

	private void BuyDalroLiaItem(Item item, System.Action postAction)
	{
		Debug.Log("[ServerShopProvider] BuyDalroLiaItem");
		bool isAvailable = (Application.platform != RuntimePlatform.Android) || AndroidMarketFacade.IsAvailable();
		if (isAvailable) {
			CD.Get.StartCoroutine(BuyAppStoreItem(item));
		}
	}

	private IEnumerator BuyAppStoreItem(Item item) {
		ControlDialogWaitingForServer.HideWaitingHandler waitingHandler = ControlDialogWaitingForServer.ShowWaitingScreen();

		Debug.Log("[ServerShopProvider] Waiting for appstore response");
		waitingForTransaction = true;

		Connect();

		Debug.Log("[ServerShopProvider] item.priceReal: " + item.priceReal + "; item.amount: " + item.amount + "; item.productId: " + item.productId);
		StoreKit.GetInstance().BuyProduct(item.productId);
	
		while (waitingForTransaction) {
			yield return new WaitForSeconds(0.1f);
		}

		Close();
		
		Debug.Log("[ServerShopProvider] Sending receipt");
		ReceiptQueue queue = new ReceiptQueue();
		queue.ExtendedFetch(item.productId, item.amount + item.bonusAmount);

		waitingHandler.Hide();
	}

	private class BuyLineItemHandler {
		private Item item;
		private System.Action postAction;
		private ControlDialogWaitingForServer.HideWaitingHandler waitingHandler;
		public string ItemId {
			get {
				if (item != null) {
					return item.productId;
				}
				return "";
			}
		}

		public BuyLineItemHandler(Item item, System.Action buyLineItemPostAction, ControlDialogWaitingForServer.HideWaitingHandler wt) {
			if (wt == null) {
				wt = new ControlDialogWaitingForServer.HideWaitingHandler(null);
			}
			this.item = item;
			this.waitingHandler = wt;
			this.postAction = buyLineItemPostAction;
		}

		public void Finish() {
			Debug.LogError("Finish");
			if (this.postAction != null) {
				this.postAction();
			}
			waitingHandler.Hide();
		}

		public void ConnectionLost() {
			Debug.LogError("Connection Lost");
			waitingHandler.OnConnectionLost("Illegal critical error");
		}

		public void Error() {
			Debug.LogError("Unhandler purchase state");
			waitingHandler.OnError("Illegal error");
		}
	}
	#endregion
}
