// Stand-in for Unity Ads (UnityEngine.Advertisements): never initialized, never ready, no ad is shown.
using System;

namespace UnityEngine.Advertisements
{
	public static class Advertisement
	{
		public static bool isSupported { get { return false; } }
		public static bool isInitialized { get { return false; } }
		public static bool allowPrecache { get; set; }

		public static void Initialize(string appId, bool testMode)
		{
		}

		public static bool isReady(string zoneId)
		{
			return false;
		}

		/// <summary>
		/// Shows no ad and reports Failed at once, where Unity Ads shows the ad first.
		/// </summary>
		public static void Show(string zoneId, ShowOptions options)
		{
			if (options != null && options.resultCallback != null)
				options.resultCallback(ShowResult.Failed);
		}
	}

	public class ShowOptions
	{
		public bool pause { get; set; }
		public Action<ShowResult> resultCallback { get; set; }
	}

	public enum ShowResult
	{
		Failed,
		Skipped,
		Finished
	}
}
