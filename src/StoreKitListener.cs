using Prime31;
using UnityEngine;

#if UNITY_STANDALONE
#else
using StoreKitBinding = Prime31.StoreKitBinding;
using StoreKitEventListener = Prime31.StoreKitEventListener;
using StoreKitProduct = Prime31.StoreKitProduct;
using StoreKitTransaction = Prime31.StoreKitTransaction;
#endif

public class StoreKitListener : MonoBehaviour
{
	void Start()
	{
		// Listen to all impportant events
		StoreKit.OnProvideContent += OnProvideContent;
		StoreKit.OnFailedTransaction += OnFailedTransaction;
		StoreKit.OnSendVerificationDataToServer += OnSendVerificationDataToServer;
	}

	void OnDisable()
	{
		StoreKit.OnProvideContent -= OnProvideContent;
		StoreKit.OnFailedTransaction -= OnFailedTransaction;
		StoreKit.OnSendVerificationDataToServer -= OnSendVerificationDataToServer;
	}

	void OnProvideContent(StoreKit.Content content)
	{
		Debug.LogError("InvalidProductId: " + content.productId);
	}

	void OnSendVerificationDataToServer(string signedData) {
		ReceiptQueue queue = new ReceiptQueue();
		queue.Add(signedData);
		queue.Fetch();
	}

	void OnFailedTransaction(string error)
	{
		Debug.Log("StoreKitListener.OnFailedTransaction" + error);
	}

}
