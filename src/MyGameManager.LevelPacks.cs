/*
 * \file MyGameManager.LevelPacks.cs
 * \brief Contains the level packs of MyGameManager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class MyGameManager
{
	/*! \class PackageConfig
	 *  \brief A level pack the player owns, with its levels once fetched.
	 */
	public class PackageConfig
	{
		public uint m_PackId;
		public string m_Name;
		public List<LevelConfig> m_Levels = new List<LevelConfig>();

		public PackageConfig(uint i_PackId, string i_Name)
		{
			m_PackId = i_PackId;
			m_Name = i_Name;
		}
	}

	private List<PackageConfig> m_PackagesList = new List<PackageConfig>();

	/*! \brief The level packs the player owns (the shop's catalogue tells them, a purchase adds one). */
	public List<PackageConfig> PackagesList
	{
		get { return m_PackagesList; }
	}

	/*! \brief Index of the pack in PackagesList, -1 when the player does not own it. */
	public int GetIndexPackage(uint i_PackId)
	{
		return m_PackagesList.FindIndex(vPack => vPack.m_PackId == i_PackId);
	}

	/*! \brief Fetches the levels of the current pack (m_IndexCurrentPack), then calls i_Callback (may be null). */
	public void FetchPackLevelList(Callback i_Callback)
	{
		PackageConfig vPack = m_PackagesList[m_IndexCurrentPack];
		Hashtable vParams = new Hashtable();
		vParams["pack_id"] = vPack.m_PackId;
		ServerRequestManager.Instance.SendRequest("getpacklevels", vParams, delegate(int i_Result, object i_Data)
		{
			if (i_Result == ServerRequestManager.SUCCESS)
			{
				vPack.m_Levels.Clear();
				foreach (Hashtable vEntry in (ArrayList)((Hashtable)i_Data)["levels"])
				{
					LevelConfig vLevel = new LevelConfig();
					vLevel.m_LevelID = Convert.ToUInt32(vEntry["level_id"]);
					vLevel.m_NameLevel = (string)vEntry["name"];
					vLevel.m_Difficulty = Convert.ToInt32(vEntry["difficulty"]);
					vPack.m_Levels.Add(vLevel);
				}
			}
			else
			{
				Debug.Log("MyGameManager: no levels for the pack " + vPack.m_PackId);
			}
			if (i_Callback != null)
			{
				i_Callback();
			}
		}, true, true);
	}
}
