/*
 * \file LevelInfo.cs
 * \brief Contains definition of LevelInfo class.
 */
using System.Collections.Generic;
using UnityEngine;

/*! \class LevelInfo
 *  \brief The level of the level editor, as the editor describes it: its server id (0 until published), name, tags,
 *  colours and difficulty. NAV_LevelPlayed: the editor started its play (the result leads back to the editor);
 *  Score: the score of that play.
 */
public class LevelInfo
{
	/*! \brief The tags a level can carry (Tags holds their values). */
	public enum Category
	{
	}

	public static uint LevelId;
	public static string LevelName = string.Empty;
	public static bool NAV_LevelPlayed;
	public static uint Score;
	public static List<int> Tags = new List<int>();
	public static List<Color> Colors = new List<Color>();
	public static int QtyColors;
	public static Color BackgroundColor = Color.black;
	public static int Difficulty;
}
