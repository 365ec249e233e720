using System;
using UnityEngine;

/// <summary>
/// Asks players to rate the app and grants a gold prize when they accept.
/// </summary>
public class AppRating : MonoBehaviour
{
	const string url = "http://bit.ly/DalroLia-RateMe";

	const int showAtLevel = 5;
	public const int Prize = 1000;

	public static AppRating Instance;

	public void Awake()
	{
		Instance = this;
	}
	
	public void ShowRatingRequest()
	{
		var p = CD.player.personalSettings;
		var st = Model.CommonSettings.Get.GetNode("RateMyApp");
		// Skips until enough tournaments are won; the threshold rises with each "later".
		if (p.GetWonTournament() < st.GetInt("AtLevel", showAtLevel))
			return;
		if (st.GetBool("Shown"))
			return;
	}

	public void ShowRatingDialog()
	{
		if (UnityEngine.Application.platform == RuntimePlatform.IPhonePlayer)
		{
			int orientation = 1;
			if (Screen.orientation == ScreenOrientation.PortraitUpsideDown)
				orientation = 2;
			else if (Screen.orientation == ScreenOrientation.LandscapeLeft)
				orientation = 3;
			else if (Screen.orientation == ScreenOrientation.LandscapeRight)
				orientation = 4;
		}
		else
			OnAppRate("yes");
	}

	public void OnAppRate(string result)
	{
		Debug.Log("AppRate: "+result);
		var st = Model.CommonSettings.Get.GetNode("RateMyApp");
		
		switch (result)
		{
		case "yes":
			Flurry.LogEvent("RateMenuRateIt");
			st.SetBool("Shown", true);
			// Saving the version lets IsAppRated return false after an app update.
			st.SetString("Version", BundleVersion.Version);
			st.Save();
			
			DialogMessageBox.ShowMessage(gameObject, Locale.T("free__gold_earned", Prize));
            Debug.LogError("Deprecated!");
            Application.OpenURL(url);

			// Grants the prize through the store content path under this product id.
			StoreKit.GetInstance().ProvideContent(new StoreKit.Content() { productId = "AppRaiting" });
			break;
		case "no":
			st.SetBool("Shown", true);
			st.Save();
			break;
		case "later":
			Flurry.LogEvent("RateMenuLater");
			int at = st.GetInt("AtLevel", 5);
			// Each "later" postpones the prompt by five more tournament wins.
			st.SetInt("AtLevel", at + 5);
			st.Save();			
			break;
		}
	}

	public bool IsAppRated()
	{
		var st = Model.CommonSettings.Get.GetNode("RateMyApp");
		// True only if rated in the current bundle version.
		return st.GetString("Version") == BundleVersion.Version;
	}
}
