// Stand-in for the platform's billing (in-app purchase) service. Nothing is sold here: every
// purchase answers that it was cancelled (the player is not charged and gets nothing) and a
// restore finds no purchase. The product list is answered on the next frame, as a store answers
// later. A product's price is unknown unless a test's own call gives one.
using System;
using System.Collections.Generic;

public static class BillingService
{
	private static Dictionary<string, string> prices = new Dictionary<string, string>();

	/// <summary>Gives a product a price (for tests only); without one the product has no listing.</summary>
	public static void SetPrice(string productId, string price)
	{
		prices[productId] = price;
	}

	public static void ClearPrices()
	{
		prices.Clear();
	}

	/// <summary>Answers the asked products that have a price, with their price, on the next frame.</summary>
	public static void QueryProducts(IEnumerable<string> productIds, Action<Dictionary<string, string>> onLoaded)
	{
		Dictionary<string, string> answer = new Dictionary<string, string>();
		foreach (string productId in productIds)
		{
			string price;
			if (prices.TryGetValue(productId, out price))
			{
				answer[productId] = price;
			}
		}
		UnityEngine.Loop.nextFrameCalls.Add(() => onLoaded(answer));
	}

	/// <summary>Always answers unpaid: the purchase was cancelled.</summary>
	public static void Purchase(string productId, Action<string> onPaid, Action<string, string> onFailed)
	{
		onFailed(productId, "cancelled");
	}

	/// <summary>Always answers that no purchase was made before.</summary>
	public static void RestorePurchases(Action<List<string>> onRestored)
	{
		onRestored(new List<string>());
	}
}
