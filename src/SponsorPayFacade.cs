using UnityEngine;

/// <summary>
/// SponsorPay offer wall for the player's member number. No offer wall service is here, so the
/// wall never opens.
/// </summary>
public class SponsorPayFacade
{
	long memberNo;

	public void Init(long memberNo)
	{
		this.memberNo = memberNo;
	}

	public void LaunchOfferWall(string productId)
	{
		Debug.Log("[SponsorPay] No offer wall for member " + memberNo + ", product " + productId);
	}
}
