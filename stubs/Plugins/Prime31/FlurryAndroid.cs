// Stand-in for the Prime31 Flurry plugin for Android (FlurryAndroid): an ad service that shows nothing and records each ad request.
using System;
using System.Collections.Generic;

public static class FlurryAndroid
{
	/// <summary>A call of displayAd.</summary>
	public struct AdRequest
	{
		public string AdSpace;
		public FlurryAdPlacement Placement;
		public long Timeout;
	}

	#region Host side
	/// <summary>Every displayAd call, in order.</summary>
	public static readonly List<AdRequest> DisplayedAds = new List<AdRequest>();

	public static void Reset()
	{
		DisplayedAds.Clear();
	}
	#endregion

	public static void displayAd(string i_AdSpace, FlurryAdPlacement i_Placement, long i_Timeout)
	{
		AdRequest vRequest = new AdRequest();
		vRequest.AdSpace = i_AdSpace;
		vRequest.Placement = i_Placement;
		vRequest.Timeout = i_Timeout;
		DisplayedAds.Add(vRequest);
	}
}
