// Stands in for the Chartboost SDK: no ad is ever cached or shown.
using UnityEngine;

namespace ChartboostSDK
{
	public class Chartboost : MonoBehaviour
	{
		public static void showInterstitial(CBLocation location)
		{
			Debug.Log("[Chartboost] no interstitial to show at " + location);
		}
	}

	public class CBLocation
	{
		public static CBLocation[] battleLocations = new CBLocation[] { new CBLocation("Battle_1"), new CBLocation("Battle_2"), new CBLocation("Battle_3"), new CBLocation("Battle_4") };
		readonly string name;

		CBLocation(string name)
		{
			this.name = name;
		}

		public static CBLocation locationFromName(string name)
		{
			return new CBLocation(name);
		}

		public override string ToString()
		{
			return name;
		}
	}
}
