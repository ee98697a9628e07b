// Stand-in for the Prime31 Flurry plugin for Android (FlurryAndroid): an ad service that shows nothing.
public static class FlurryAndroid
{
	public static void displayAd(string i_AdSpace, FlurryAdPlacement i_Placement, long i_Timeout)
	{
	}
}
