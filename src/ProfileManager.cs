/*
 * \file ProfileManager.cs
 * \brief Contains definition of ProfileManager class.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

/*! \class ProfileManager
 *  \brief Saves and loads the player's data: one profile file per player and one global file.
 *
 * Profile file: <persistentDataPath>/Profiles/<name>.xml, a document whose root element <Profile> holds the
 * fragment of each registered IGameData, in ExecutionOrder order.
 * Global file: <persistentDataPath>/Global.xml, root element <Global>, holding the saved user
 * (CurrentUserManager.SaveUser). CurrentUserManager reads it back in its Awake (ReadDataGlobal).
 */
public class ProfileManager : MonoBehaviour
{
	/*! \brief Order in which the registered game data are loaded and saved. */
	public enum ExecutionOrder
	{
		Inventory
	}

	private const string m_ProfileFolder = "Profiles";
	private const string m_ProfileExtension = ".xml";
	private const string m_GlobalFileName = "Global.xml";

	private static ProfileManager m_Instance;

	private List<IGameData> m_GameData = new List<IGameData>();
	private string m_ProfileName;

	#region Properties
	public static ProfileManager Instance
	{
		get { return m_Instance; }
	}
	#endregion

	#region MonoBehaviour
	void Awake()
	{
		DontDestroyOnLoad(gameObject);
		if (m_Instance == null)
		{
			m_Instance = this;
		}
		else
		{
			Debug.Log("More than one instance of ProfileManager.", this);
		}
	}

	void OnDestroy()
	{
		if (m_Instance == this)
		{
			m_Instance = null;
		}
	}
	#endregion

	#region Game data
	/*! \brief Adds a game data; when a profile is selected, the data is loaded from it at once. */
	public void Register(IGameData i_Data)
	{
		if (i_Data == null || m_GameData.Contains(i_Data))
		{
			return;
		}
		m_GameData.Add(i_Data);
		if (m_ProfileName != null)
		{
			i_Data.LoadGame(ReadDocument(GetProfilePath(m_ProfileName)));
		}
	}

	public void Unregister(IGameData i_Data)
	{
		m_GameData.Remove(i_Data);
	}

	/*! \brief The registered game data, ordered by ExecutionOrder (registration order within one value). */
	private List<IGameData> GetOrderedGameData()
	{
		List<IGameData> vList = new List<IGameData>(m_GameData);
		List<IGameData> vOrdered = new List<IGameData>(vList.Count);
		foreach (ExecutionOrder vOrder in Enum.GetValues(typeof(ExecutionOrder)))
		{
			foreach (IGameData vData in vList)
			{
				if (vData.ExecutionOrder == vOrder)
				{
					vOrdered.Add(vData);
				}
			}
		}
		return vOrdered;
	}
	#endregion

	#region Profile
	/*! \brief Selects the player's profile and loads every registered data from its file
	 *  (LoadGame(null) when the profile has no file yet). */
	public void SelectProfile(string i_ProfileName)
	{
		if (string.IsNullOrEmpty(i_ProfileName))
		{
			Debug.Log("ProfileManager: no profile name, no profile selected.");
			m_ProfileName = null;
			return;
		}
		m_ProfileName = i_ProfileName;
		XmlTool.XmlNode vRoot = ReadDocument(GetProfilePath(i_ProfileName));
		Debug.Log("ProfileManager: profile " + i_ProfileName + (vRoot == null ? " (new)" : " loaded"));
		foreach (IGameData vData in GetOrderedGameData())
		{
			vData.LoadGame(vRoot);
		}
	}

	/*! \brief Writes the selected profile (if any) and the global file. */
	public void SaveGame()
	{
		if (m_ProfileName != null)
		{
			string vPath = GetProfilePath(m_ProfileName);
			Directory.CreateDirectory(Path.GetDirectoryName(vPath));
			using (StreamWriter vWriter = new StreamWriter(vPath, false, new UTF8Encoding(false)))
			{
				vWriter.WriteLine("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
				vWriter.WriteLine("<Profile>");
				foreach (IGameData vData in GetOrderedGameData())
				{
					vData.SaveGame(vWriter);
				}
				vWriter.WriteLine("</Profile>");
			}
			Debug.Log("ProfileManager: profile " + m_ProfileName + " saved");
		}
		SaveDataGlobal();
	}

	/*! \brief Puts every registered data back to its defaults and deselects the profile (the saved user stays). */
	public void ResetData()
	{
		foreach (IGameData vData in GetOrderedGameData())
		{
			vData.ResetData();
		}
		m_ProfileName = null;
	}

	private static string GetProfilePath(string i_ProfileName)
	{
		return Path.Combine(Application.persistentDataPath, m_ProfileFolder, i_ProfileName + m_ProfileExtension);
	}
	#endregion

	#region Global
	/*! \brief Writes the global file: the saved user. Nothing is written while there is no CurrentUserManager. */
	public void SaveDataGlobal()
	{
		if (CurrentUserManager.Instance == null)
		{
			Debug.Log("ProfileManager: no CurrentUserManager, global data not saved");
			return;
		}
		using (StreamWriter vWriter = new StreamWriter(GetGlobalPath(), false, new UTF8Encoding(false)))
		{
			vWriter.WriteLine("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
			vWriter.WriteLine("<Global>");
			CurrentUserManager.Instance.SaveUser(vWriter);
			vWriter.WriteLine("</Global>");
		}
	}

	private static string GetGlobalPath()
	{
		return Path.Combine(Application.persistentDataPath, m_GlobalFileName);
	}

	/*! \brief The root element of the global file, or null when there is none. */
	public static XmlTool.XmlNode ReadDataGlobal()
	{
		return ReadDocument(GetGlobalPath());
	}
	#endregion

	/*! \brief The root element of an XML file, or null when the file is missing. */
	private static XmlTool.XmlNode ReadDocument(string i_Path)
	{
		if (!File.Exists(i_Path))
		{
			return null;
		}
		return XmlTool.Parse(File.ReadAllText(i_Path));
	}
}
