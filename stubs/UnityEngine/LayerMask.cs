// Stand-in for the Unity engine's LayerMask, over the game's layer table (Unity's built-in layers, then the game's own from 8).
using System;

namespace UnityEngine
{
	public struct LayerMask
	{
		static readonly string[] s_Names = new string[32];

		static LayerMask()
		{
			s_Names[0] = "Default";
			s_Names[1] = "TransparentFX";
			s_Names[2] = "Ignore Raycast";
			s_Names[4] = "Water";
			s_Names[5] = "UI";
			string[] game = { "UILayer", "Popup", "Debug", "BasePuzzleCol", "LinkableBlock", "FrontBlock", "BackBlock", "TrophyBlock" };
			for (int i = 0; i < game.Length; i++)
				s_Names[8 + i] = game[i];
		}

		int m_Mask;

		public int value
		{
			get { return m_Mask; }
			set { m_Mask = value; }
		}

		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
		public static implicit operator LayerMask(int intVal) { return new LayerMask { m_Mask = intVal }; }

		// -1 for an unknown name.
		public static int NameToLayer(string layerName)
		{
			if (string.IsNullOrEmpty(layerName))
				return -1;
			for (int i = 0; i < 32; i++)
				if (s_Names[i] == layerName)
					return i;
			return -1;
		}

		public static string LayerToName(int layer)
		{
			return layer >= 0 && layer < 32 ? s_Names[layer] ?? string.Empty : string.Empty;
		}

		public static int GetMask(params string[] layerNames)
		{
			int mask = 0;
			foreach (string n in layerNames)
			{
				int l = NameToLayer(n);
				if (l >= 0)
					mask |= 1 << l;
			}
			return mask;
		}
	}
}
