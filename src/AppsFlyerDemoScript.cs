/*
 * Start sets up the PSDKMgr singleton with null arguments, and only if that succeeds does it
 * report a purchase.
 */
using UnityEngine;
using TabTale.Plugins.PSDK;

public class AppsFlyerDemoScript : MonoBehaviour
{
	// Use this for initialization
	void Start()
	{
		if (PSDKMgr.Instance.Setup (null, null))
		{
			IPsdkAppsFlyer appsFlyer = PSDKMgr.Instance.GetAppsFlyerService ();
			// The amount goes in as a string, not as a number.
			appsFlyer.ReportPurchase("555", "USD");
		}
	}
}
