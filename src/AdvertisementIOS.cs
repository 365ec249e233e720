/*
 * iOS implementation whose common-service initialisation is the InitTapJoy step. That step logs a
 * message and copies the non-HD app id and secret key constants into locals.
 */
using UnityEngine;

public class AdvertisementIOS : IAdvertisement
{
  private const string TAPJOY_APP_ID = "YOUR_TAPJOY_APP_ID";
  private const string TAPJOY_SECRET_KEY = "YOUR_TAPJOY_SECRET_KEY";
  private const string TAPJOY_APP_ID_HD = "YOUR_TAPJOY_APP_ID_HD";
  private const string TAPJOY_SECRET_KEY_HD = "YOUR_TAPJOY_SECRET_KEY_HD";

  public void InitCommonServices()
  {
    this.InitTapJoy();
  }

  private void InitTapJoy()
  {
    Debug.Log("[AdvertisementIOS] InitTapJoy");
    string app_id = TAPJOY_APP_ID;
    string secret_key = TAPJOY_SECRET_KEY;
  }
}
