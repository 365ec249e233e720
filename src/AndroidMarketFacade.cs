using UnityEngine;

/// <summary>
/// Android market billing. No market service runs on this machine: billing is not available and
/// no product has details.
/// </summary>
public static class AndroidMarketFacade
{
	public static bool IsAvailable()
	{
		return false;
	}

	public static AndroidInnapPriceData getProductDetails(string productId)
	{
		Debug.Log("[AndroidMarketFacade] No details for " + productId);
		return null;
	}
}
