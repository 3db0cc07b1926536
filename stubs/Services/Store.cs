// Stand-in for the in-app store that GDataClassScript.buyGems calls: a purchase is unpaid (0 gems)
// unless a test has set PayNext, which pays that one purchase.
using UnityEngine;

namespace Services
{
	public static class Store
	{
		public static bool PayNext;

		public static int BuyGems(int amount)
		{
			int paid = PayNext ? amount : 0;
			PayNext = false;
			Debug.Log("store: buy " + amount + " gems: " + (paid > 0 ? "paid" : "unpaid"));
			return paid;
		}
	}
}
