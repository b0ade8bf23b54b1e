// Stand-in for the iAd add-on, an ad service: no ad is fetched; Show and DestroyBanner print a line.
using UnityEngine;

public class iAdBanner
{
	public bool ShowOnLoad;
	public int id;

	public void Show()
	{
		Debug.Log("iAd: banner " + id + " shown");
	}
}

public class iAdBannerController
{
	public static readonly iAdBannerController instance = new iAdBannerController();
	int count;

	public iAdBanner CreateAdBanner(TextAnchor anchor)
	{
		iAdBanner banner = new iAdBanner();
		banner.id = ++count;
		return banner;
	}

	public void DestroyBanner(int id)
	{
		Debug.Log("iAd: banner " + id + " destroyed");
	}
}
