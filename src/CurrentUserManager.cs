/*
 * \file CurrentUserManager.cs
 * \brief Contains definition of CurrentUserManager class.
 */
using System;
using System.Globalization;
using System.IO;
using System.Security;
using UnityEngine;

/*! \class CurrentUserManager
 *  \brief The user record: one value per TFieldName (the logged-in or last saved user).
 *
 * Values are stored boxed with the types the game unboxes: uint for the ids and counters, float for the play
 * times, string (empty, never null) for the texts. The record and LoginManager's remember flag are kept in
 * ProfileManager's global file: the record is read back in Awake, the remember flag is given to LoginManager
 * in Start (once every Awake of the scene has run).
 */
public class CurrentUserManager : MonoBehaviour
{
	public enum TFieldName
	{
		UserId, Username, Email, Password, SessionId, Coin, CoinSpent, UniqueLevel, IdChallengeOffline, TotalTimePlayed, TotalTimePlayedDiff, TotalFailOffline
	}

	private const string m_UserElement = "User";
	private const string m_RememberAttribute = "remember";
	private const string m_ValueAttribute = "value";

	private static CurrentUserManager m_Instance;

	private object[] m_Fields;
	// The remember flag read from the global file; once given to LoginManager (Start), LoginManager's flag is saved.
	private bool m_Remember;
	private bool m_RememberGiven;

	#region Properties
	public static CurrentUserManager Instance
	{
		get { return m_Instance; }
	}

	public object this[TFieldName i_Field]
	{
		get { return m_Fields[(int)i_Field]; }
		set { m_Fields[(int)i_Field] = ToFieldType(i_Field, value); }
	}

	/*! \brief A user record exists (it has a user name). */
	public bool UserPresent
	{
		get { return (string)this[TFieldName.Username] != string.Empty; }
	}

	/*! \brief A session id is stored. */
	public bool HasPriorSession
	{
		get { return (string)this[TFieldName.SessionId] != string.Empty; }
	}
	#endregion

	#region MonoBehaviour
	void Awake()
	{
		DontDestroyOnLoad(gameObject);
		Clear();
		if (m_Instance == null)
		{
			m_Instance = this;
			LoadUser(ProfileManager.ReadDataGlobal());
		}
		else
		{
			Debug.Log("More than one instance of CurrentUserManager.", this);
		}
	}

	void Start()
	{
		if (m_Instance == this && LoginManager.Instance != null)
		{
			LoginManager.Instance.LoginRemember = m_Remember;
			m_RememberGiven = true;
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

	#region Record
	/*! \brief Empties the record (before a login fills it). */
	public void Clear()
	{
		m_Fields = new object[Enum.GetValues(typeof(TFieldName)).Length];
		foreach (TFieldName vField in Enum.GetValues(typeof(TFieldName)))
		{
			m_Fields[(int)vField] = ToFieldType(vField, null);
		}
	}

	/*! \brief Back to an empty record. */
	public void ResetData()
	{
		Clear();
	}

	public void AddCoins(uint i_Amount)
	{
		this[TFieldName.Coin] = AddClamped((uint)this[TFieldName.Coin], i_Amount);
	}

	/*! \brief Takes coins (never below zero) and counts them as spent. */
	public void SpendCoins(uint i_Amount)
	{
		uint vCoins = (uint)this[TFieldName.Coin];
		this[TFieldName.Coin] = i_Amount > vCoins ? 0u : vCoins - i_Amount;
		this[TFieldName.CoinSpent] = AddClamped((uint)this[TFieldName.CoinSpent], i_Amount);
	}

	/*! \brief After an online login: the coins become the server's, and the saved user holds them. */
	public void SyncUserLogin()
	{
		if (LoginManager.Instance != null)
		{
			this[TFieldName.Coin] = LoginManager.Instance.ServerCoins;
			ProfileManager.Instance.SaveDataGlobal();
		}
	}

	private static uint AddClamped(uint i_A, uint i_B)
	{
		return i_B > uint.MaxValue - i_A ? uint.MaxValue : i_A + i_B;
	}

	private static Type GetFieldType(TFieldName i_Field)
	{
		switch (i_Field)
		{
			case TFieldName.Username:
			case TFieldName.Email:
			case TFieldName.Password:
			case TFieldName.SessionId:
				return typeof(string);
			case TFieldName.TotalTimePlayed:
			case TFieldName.TotalTimePlayedDiff:
				return typeof(float);
			default:
				return typeof(uint);
		}
	}

	/*! \brief The value boxed with the field's type; null gives the field's empty value. */
	private static object ToFieldType(TFieldName i_Field, object i_Value)
	{
		Type vType = GetFieldType(i_Field);
		if (i_Value == null)
		{
			return vType == typeof(string) ? string.Empty : Activator.CreateInstance(vType);
		}
		if (i_Value.GetType() == vType)
		{
			return i_Value;
		}
		return Convert.ChangeType(i_Value, vType, CultureInfo.InvariantCulture);
	}
	#endregion

	#region Saved user
	/*! \brief Writes the record and the remember flag as a <User> element of the global file (ProfileManager.SaveDataGlobal). */
	public void SaveUser(StreamWriter i_Writer)
	{
		if (m_RememberGiven && LoginManager.Instance != null)
		{
			m_Remember = LoginManager.Instance.LoginRemember;
		}
		i_Writer.WriteLine("\t<" + m_UserElement + " " + m_RememberAttribute + "=\"" + m_Remember + "\">");
		foreach (TFieldName vField in Enum.GetValues(typeof(TFieldName)))
		{
			object vValue = this[vField];
			string vText = vValue is float ? ((float)vValue).ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(vValue, CultureInfo.InvariantCulture);
			i_Writer.WriteLine("\t\t<" + vField + " " + m_ValueAttribute + "=\"" + SecurityElement.Escape(vText) + "\" />");
		}
		i_Writer.WriteLine("\t</" + m_UserElement + ">");
	}

	/*! \brief Reads the record and the remember flag from the global file's root (null: no saved user). */
	private void LoadUser(XmlTool.XmlNode i_RootNode)
	{
		XmlTool.XmlNode vUser = i_RootNode != null ? i_RootNode.GetChild(m_UserElement) : null;
		if (vUser == null)
		{
			return;
		}
		try
		{
			string vRemember = vUser.GetAttribute(m_RememberAttribute);
			m_Remember = vRemember != null && bool.Parse(vRemember);
			foreach (TFieldName vField in Enum.GetValues(typeof(TFieldName)))
			{
				XmlTool.XmlNode vNode = vUser.GetChild(vField.ToString());
				if (vNode != null)
				{
					this[vField] = vNode.GetAttribute(m_ValueAttribute);
				}
			}
			Debug.Log("CurrentUserManager: saved user '" + this[TFieldName.Username] + "' loaded");
		}
		catch (Exception vEx)
		{
			Debug.Log("CurrentUserManager: cannot read the saved user: " + vEx.Message);
			Clear();
			m_Remember = false;
		}
	}
	#endregion
}
