// Stand-in for the EZ GUI PackedSprite (no rendering): a sprite whose tint colour is kept.
using System;
using UnityEngine;

public class PackedSprite : MonoBehaviour
{
	public Color color = Color.white;

	/// <summary>Reads and writes the field color.</summary>
	public Color Color
	{
		get { return color; }
		set { color = value; }
	}
}
