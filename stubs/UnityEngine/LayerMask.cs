// Stand-in for the Unity engine's LayerMask: "Default" is layer 0, the game's own layers are numbered from 8 (as user
// layers are).
using System;

namespace UnityEngine
{
	public static class LayerMask
	{
		static readonly string[] s_Names = { "UILayer", "Popup", "Debug", "BasePuzzleCol", "LinkableBlock", "FrontBlock", "BackBlock", "TrophyBlock" };

		// -1 for an unknown name.
		public static int NameToLayer(string layerName)
		{
			if (layerName == "Default")
				return 0;
			int i = Array.IndexOf(s_Names, layerName);
			return i < 0 ? -1 : 8 + i;
		}
	}
}
