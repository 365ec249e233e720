/*
 * Wraps rewarded video ads. Init starts the ad service when the platform supports it, and
 * UpdateItemState locks or unlocks a shop item that stands for an ad and rewrites its description.
 * Show plays the video and, only when it finishes, refreshes the item and posts a signed reward
 * request to the server. The request carries a random id, a UTC tick timestamp and a SHA-1
 * signature over both plus the fixed salt and key.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public class AdvertisementFacade
{
    /// <summary>
    /// Payload handed to MiniJSON.JsonEncode in Send.
    /// </summary>
    private class AdvertisementRewardRequest
    {
        public AdvertisementRewardRequest(string id, string time, string sig)
        {
            this.id = id;
            this.time = time;
            this.sig = sig;
        }
        
        public string id;
        public string time;
        public string sig;
    }
    
    private static readonly string zone = "reward";
    
	private static readonly string AD_PRIZE_SALT = "YOUR_AD_PRIZE_SALT";
	private static readonly string SECRET_KEY = "YOUR_SECRET_KEY";

    private const int PRIZE = 30;
    
    public static void Init()
    {
        // If ads are unsupported or no app id is available, control falls through to the log line;
        // the early return skips it on success.
        if (UnityEngine.Advertisements.Advertisement.isSupported)
        {
            UnityEngine.Advertisements.Advertisement.allowPrecache = true;
            string appId = AdvertisementFacade.GetAppID();
            if (appId != null)
            {
                UnityEngine.Advertisements.Advertisement.Initialize(appId, false);
                return;
            }
        }

        Debug.Log("[UnityAds]Platform not supported.");
    }
    
    public static void UpdateItemState(ControlServerShopItem item)
    {
        if (IsAd(item.item))
        {
            bool available = IsAvailable();
            Debug.Log("[UnityAds]: available" + available.ToString());
            
            // Any existing locker overlay is destroyed first, so repeated calls do not stack
            // overlays.
            if (item.locker != null)
            {
                GameObject.DestroyImmediate(item.locker);
            }
            
            if (available == false)
            {
                // The locker is parented under the item and placed at local z -2 while no ad is
                // ready.
                item.locker = (GameObject)GameObject.Instantiate(item.lockerPrefab);
                item.locker.transform.parent = item.gameObject.transform;
                item.locker.transform.localPosition = new Vector3(0,0,-2);

                item.item.description = Locale.T("bankAdsNoOffer");
            }
            else
            {
                // The %s placeholder receives the reward amount, giving the text "30" in the
                // description.
                item.item.description = Locale.T("bankAdsReward").Replace("%s", Convert.ToString(PRIZE));
            }

            // Relabels the item so the new description and lock state are shown.
            item.label.Init(item.item, TopMenuMODE.Gold);
        }
    }
    
    public static void Show(ControlServerShopItem item)
    {
        if (IsAvailable() == false)
        {
            Debug.Log("[UnityAds]Can't show advertisement. Not initalized.");
            return;
        }
        
        UnityEngine.Advertisements.Advertisement.Show(zone, new UnityEngine.Advertisements.ShowOptions {
            pause = true,
            resultCallback = (result) => {
                Debug.Log("[UnityAds]Video result: " + result.ToString());
                // Skipped or failed views give no reward; only ShowResult.Finished continues.
                if (result != UnityEngine.Advertisements.ShowResult.Finished)
                {
                    return;
                }

                UpdateItemState(item);
                Debug.Log("[UnityAds]Giving prize");
                
                string id = Guid.NewGuid().ToString();
                string time = DateTime.UtcNow.Ticks.ToString();            
                // The signature is the lowercase hex SHA-1 of "id:time:" followed directly by the
                // salt and then the key, with no separator between those two.
                string sig = Hash(id + ":" + time + ":" + AD_PRIZE_SALT + SECRET_KEY);
                var request = new AdvertisementRewardRequest(id, time, sig);
                Send(request);
            }
        });
    }
    
    private static bool IsAd(ServerShopProvider.Item item)
    {
        // An item counts as an ad when its product id contains the literal marker "[UnityAds]"; a
        // null item is not an ad.
        return item != null && item.productId.Contains("[UnityAds]");
    }
    
    private static bool IsAvailable()
    {
        // An ad is available only when the service is initialized and the reward zone reports a
        // ready ad.
        return UnityEngine.Advertisements.Advertisement.isInitialized && UnityEngine.Advertisements.Advertisement.isReady(zone);
    }
    
    private static void Send(AdvertisementRewardRequest request)
    {
        string strParams = MiniJSON.JsonEncode(request);
        
        string url = ServerGameSettings.getAdsRewardUrl();
        
        // The server's profile response is ignored apart from a log line.
        ServerQuery.SuccessAction<Model.PlayerProfile> func = (response, async) => {
            Debug.Log("[UnityAds]Prize given");
            return;
        };
        CD.serverQuery.StartCoroutine(CD.serverQuery.GetResponse<Model.PlayerProfile>(url, func, strParams, false));
    }
    
    private static string Hash(string str)
	{
		SHA1CryptoServiceProvider sha1 = new SHA1CryptoServiceProvider();
		byte[] key = System.Text.Encoding.ASCII.GetBytes(str);
		byte[] hash = sha1.ComputeHash(key);
		// BitConverter yields pairs joined by dashes; removing the dashes and lowercasing gives a
		// 40-character lowercase hex string.
		return System.BitConverter.ToString(hash).Replace ("-", string.Empty).ToLower();
	}
    
    private static string GetAppID()
    {
        return "YOUR_UNITY_ADS_GAME_ID";
    }
}
