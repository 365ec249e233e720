using UnityEngine;

/// <summary>
/// Lite or full version. The lite version reaches castles up to LITE_MAX_TOURNAMENT. The full
/// version is bought through the store and holds once the store provides its content.
/// </summary>
public static class License
{
	public const string FULL_VERSION_PRODUCT_ID = "FullVersion";
	const int LITE_MAX_TOURNAMENT = 5;

	static bool full;

	static License()
	{
		StoreKit.OnProvideContent += OnProvideContent;
	}

	public static int GetMaxTournament()
	{
		return IsFull() ? int.MaxValue : LITE_MAX_TOURNAMENT;
	}

	public static bool IsFull()
	{
		return full;
	}

	public static void BuyFullVersion()
	{
		StoreKit.GetInstance().BuyProduct(FULL_VERSION_PRODUCT_ID);
	}

	/// <summary>
	/// Asks whether to buy; a yes sends OnBuyFullVersion to the handler.
	/// </summary>
	public static void ShowBuyFullVersionDialog(GameObject handler)
	{
		DialogMessageBox dialog = DialogMessageBox.ShowConfirmation(handler, Locale.T("buy_full_version"));
		dialog.eventName = "OnBuyFullVersion";
	}

	static void OnProvideContent(StoreKit.Content content)
	{
		if (content.productId == FULL_VERSION_PRODUCT_ID)
		{
			full = true;
		}
	}
}
