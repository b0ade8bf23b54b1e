// Stand-in for the in-app store (billing): there is no store here, so nothing is ever bought or
// restored; each call prints that it was not paid.
using UnityEngine;

public static class PaymentManager
{
	public static void init()
	{
		Debug.Log("Store: no store here");
	}

	public static void buyItem(string id)
	{
		Debug.Log("Store: " + id + " not paid");
	}

	public static void restoreItems()
	{
		Debug.Log("Store: nothing restored, not paid");
	}
}
