/*
 * Asks the player for a rating and records the answer in the shared "RateMyApp" settings node.
 * OnAppRate takes "yes", "no" or "later" and updates that node. IsAppRated reads the stored
 * version back, so the app counts as rated only for the build that was current when the player
 * said yes.
 */
using System;
using UnityEngine;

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
		var personalSettings = CD.player.personalSettings;
		var rateSettings = Model.CommonSettings.Get.GetNode("RateMyApp");
		// The threshold is the stored "AtLevel" value, or showAtLevel (5) when none is stored, and
		// it is compared with the number of tournaments won.
		if (personalSettings.GetWonTournament() < rateSettings.GetInt("AtLevel", showAtLevel))
			return;
		if (rateSettings.GetBool("Shown"))
			return;
	}

	public void ShowRatingDialog()
	{
		// On platforms other than iPhone no dialog is shown, and the request is handled at once as
		// a "yes" answer.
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
		var rateSettings = Model.CommonSettings.Get.GetNode("RateMyApp");
		
		switch (result)
		{
		case "yes":
			Flurry.LogEvent("RateMenuRateIt");
			rateSettings.SetBool("Shown", true);
			rateSettings.SetString("Version", BundleVersion.Version);
			rateSettings.Save();
			
			DialogMessageBox.ShowMessage(gameObject, Locale.T("free__gold_earned", Prize));
            Debug.LogError("Deprecated!");
            Application.OpenURL(url);

			StoreKit.GetInstance().ProvideContent(new StoreKit.Content() { productId = "AppRaiting" });
			break;
		case "no":
			rateSettings.SetBool("Shown", true);
			rateSettings.Save();
			break;
		case "later":
			Flurry.LogEvent("RateMenuLater");
			// Postpones the prompt by five: a default threshold of 5 becomes 10, and a second
			// "later" makes it 15.
			int at = rateSettings.GetInt("AtLevel", showAtLevel);
			rateSettings.SetInt("AtLevel", at + 5);
			rateSettings.Save();			
			break;
		}
	}

	public bool IsAppRated()
	{
		var rateSettings = Model.CommonSettings.Get.GetNode("RateMyApp");
		// A version saved by a different build fails this check, so a new build counts as not
		// rated.
		return rateSettings.GetString("Version") == BundleVersion.Version;
	}
}
