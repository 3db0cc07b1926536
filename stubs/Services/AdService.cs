// Stand-in for the ad network (AppLovin) that GDataClassScript.applovinShow calls: logs and counts
// each interstitial it "shows".
using UnityEngine;

namespace Services
{
	public static class AdService
	{
		public static int shownCount;

		public static void ShowInterstitial()
		{
			shownCount++;
			Debug.Log("ad shown");
		}
	}
}
