// Stand-in for the Prime31 Flurry plugin's FlurryAdPlacement: where an ad is placed.
public enum FlurryAdPlacement
{
	FlurryAdPlacementFullscreenVideo
}
