using System;
using System.Collections.Generic;
using UnityEngine;

#if UNITY_STANDALONE
#else
using StoreKitBinding = Prime31.StoreKitBinding;
using StoreKitEventListener = Prime31.StoreKitEventListener;
using StoreKitProduct = Prime31.StoreKitProduct;
using StoreKitTransaction = Prime31.StoreKitTransaction;
#endif

public class ReceiptQueue : ControlDialogAsync.IAsyncOperationResult
{
	protected string _error;
	public string error
	{
		get {
			return _error;
		}
	}

	public class Request {
		public List<string> receiptData;
	}

	public class ExtendedRequest {
		public List<string> receiptData;
		public long memberNo;
		public string productID;
	    public int amount;
	}

	public class Response {
		public Model.PlayerProfile playerProfile;
		public List<string> processedReceipts = new List<string>();
	}

	public class ShopResponse {
	}
	
	protected List<string> receipts = new List<string>();
	
	public ReceiptQueue() {
		Load();
	}
	
	public bool IsThereSomeReceipts() {
		Debug.LogError("uncheked receipts count " + receipts.Count);
		return receipts.Count > 0;
	}
	
	public void Add(string receipt) {
        if( !receipts.Exists( r => r == receipt) )
		{
		    receipts.Add(receipt);
		}
		Save();
	}

	public bool IsEmpty()
	{
		return receipts.Count == 0;
	}

	public void Fetch() {
		Debug.Log("[ReciptQueue] Fetch");
		Request request = new Request();
		request.receiptData = new List<string>();
		request.receiptData.AddRange(receipts.ToArray());
		string url = ServerGameSettings.getReceiptBuyUrl();
		ServerQuery.SuccessAction<Response> onSuccess = (response, async) => {
			response.processedReceipts.ForEach(rec => receipts.Remove(rec));
			Save();
		};
		
		CD.serverQuery.StartCoroutine(CD.serverQuery.GetResponse(url, onSuccess, MiniJSON.JsonEncode(request), false));
	}

	public void ExtendedFetch(string productID, int amount) {
		Debug.Log("[ReciptQueue] Extended Fetch");
		ExtendedRequest request = new ExtendedRequest();
		request.receiptData = new List<string>();
		request.memberNo = CD.core.memberNo;
		request.productID = productID;
		request.receiptData.AddRange(receipts.ToArray());
		request.amount = amount;
		
		string url = ServerGameSettings.getNewReceiptBuyUrl();
		ServerQuery.SuccessAction<Response> onSuccess = (response, async) =>
		{
			response.processedReceipts.ForEach(rec => receipts.Remove(rec));
			Save();
		};
		CD.serverQuery.StartCoroutine(CD.serverQuery.GetResponse(url, onSuccess, MiniJSON.JsonEncode(request), false));
	}
	
	private void Save() {
		Model.Player player = CD.player.personalSettings;
		var root = player.GetReceiptNode();
		root.SetInt("Size", receipts.Count);
		for (int i = 0; i < receipts.Count; ++i) {
			root.SetString("Item" + i, receipts[i]);
		}
		player.Save();
	}
	
	private void Load() {
		receipts.Clear();
		Model.Player player = CD.player.personalSettings;
		var root = player.GetReceiptNode();
		int size = root.GetInt("Size");
		for (int i = 0; i < size; ++i) {
			Debug.Log("[ReciptQueue] receipt: " + root.GetString("Item" + i));
			receipts.Add(root.GetString("Item" + i));
		}
	}
}
