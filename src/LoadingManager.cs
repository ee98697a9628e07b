/*
 * \file LoadingManager.cs
 * \brief Contains definition of LoadingManager class.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/*! \class LoadingManager
 *  \brief Reads a level's data and builds its blocks into a BloxxContainer, which scatters them on the cylinder.
 *
 * A level is plain text, a record a line: the background colour (RRGGBB), then the camera's end distance (z, as
 * the camera's distances) and angle (degrees), then a line a block: its final position x y z, its rotation x y z
 * (degrees), its trophy colour and its gameplay colour (RRGGBB). Blank lines and lines starting with # are skipped.
 */
public class LoadingManager
{
	/// <summary>Resources path of the block prefab.</summary>
	public const string m_BlockPrefab = "Prefabs/Bloxx";

	/*! \class BlockData
	 *  \brief A block of a level: where it ends in the trophy, and its colours.
	 */
	public class BlockData
	{
		public Vector3 m_Position;
		public Quaternion m_Rotation;
		public Color m_Color;
		public Color m_ColorGameplay;
	}

	/*! \class LevelDataSave
	 *  \brief The data of a level.
	 */
	public class LevelDataSave
	{
		public Color m_BackgroundColor;
		public float mf_CameraRevolverEndDist;
		public float mf_CameraRevolverEndAngle;
		public List<BlockData> m_Blocks = new List<BlockData>();
	}

	public static LevelDataSave ReadLevel(string i_Text)
	{
		List<string[]> vRecords = new List<string[]>();
		foreach (string vLine in i_Text.Split('\n'))
		{
			string vRecord = vLine.Trim();
			if (vRecord.Length > 0 && vRecord[0] != '#')
			{
				vRecords.Add(vRecord.Split(new char[] { ' ', '\t' }, System.StringSplitOptions.RemoveEmptyEntries));
			}
		}
		LevelDataSave vLevel = new LevelDataSave();
		vLevel.m_BackgroundColor = ReadColor(vRecords[0][0]);
		vLevel.mf_CameraRevolverEndDist = ReadFloat(vRecords[1][0]);
		vLevel.mf_CameraRevolverEndAngle = ReadFloat(vRecords[1][1]);
		for (int i = 2; i < vRecords.Count; ++i)
		{
			string[] vFields = vRecords[i];
			BlockData vBlock = new BlockData();
			vBlock.m_Position = new Vector3(ReadFloat(vFields[0]), ReadFloat(vFields[1]), ReadFloat(vFields[2]));
			vBlock.m_Rotation = Quaternion.Euler(ReadFloat(vFields[3]), ReadFloat(vFields[4]), ReadFloat(vFields[5]));
			vBlock.m_Color = ReadColor(vFields[6]);
			vBlock.m_ColorGameplay = ReadColor(vFields[7]);
			vLevel.m_Blocks.Add(vBlock);
		}
		return vLevel;
	}

	/*! \brief Builds the level's blocks at their final places in a new container, kept across the next scene load
	 * (the puzzle destroys it); i_Ready runs once the container has scattered them.
	 */
	public static Transform BuildLevel(LevelDataSave i_Level, Callback i_Ready)
	{
		GameObject vPrefab = Resources.Load(m_BlockPrefab) as GameObject;
		GameObject vContainerGo = new GameObject("BloxxContainer");
		Object.DontDestroyOnLoad(vContainerGo);
		BloxxContainer vContainer = vContainerGo.AddComponent<BloxxContainer>();
		vContainer.m_AllBloxx = new List<Block>();
		foreach (BlockData vData in i_Level.m_Blocks)
		{
			GameObject vBlockGo = (GameObject)Object.Instantiate(vPrefab, vData.m_Position, vData.m_Rotation);
			vBlockGo.transform.parent = vContainerGo.transform;
			Block vBlock = vBlockGo.GetComponent<Block>();
			vBlock.m_FinalPosition = vData.m_Position;
			vBlock.m_FinalRotation = vData.m_Rotation;
			vBlock.mColor = vData.m_Color;
			vBlock.mColorGameplay = vData.m_ColorGameplay;
			vContainer.AddReadyBloxx(vBlock);
		}
		vContainer.SetData(i_Level.m_Blocks.Count, i_Level.m_BackgroundColor, i_Ready);
		return vContainerGo.transform;
	}

	private static float ReadFloat(string i_Text)
	{
		return float.Parse(i_Text, CultureInfo.InvariantCulture);
	}

	private static Color ReadColor(string i_Hex)
	{
		int vRgb = int.Parse(i_Hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
		return new Color(((vRgb >> 16) & 0xff) / 255f, ((vRgb >> 8) & 0xff) / 255f, (vRgb & 0xff) / 255f, 1f);
	}
}
