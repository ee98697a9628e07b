// Stand-in for the EZ GUI SpriteText (no rendering): the text and colour of a label, each readable through its field and its property.
using System;
using UnityEngine;

public class SpriteText : MonoBehaviour
{
	public string text = "";
	public Color color = Color.white;

	/// <summary>Reads and writes the field text. May hold EZ GUI colour tags such as [#FF0000]...[#].</summary>
	public string Text
	{
		get { return text; }
		set { text = value; }
	}

	/// <summary>Reads and writes the field color.</summary>
	public Color Color
	{
		get { return color; }
		set { color = value; }
	}
}
