/*
 * Holds a single, persistent catalogue of help entries that other code can reach through Instance.
 * Awake claims the static instance and keeps the object across scene loads. Start then fills
 * m_ItemList, so the list is null until that first Start has run. Each entry pairs an optional
 * texture name with localized title and body text and a HelpScrollType that groups it. Entries are
 * kept in insertion order within the list.
 */
using UnityEngine;
using System.Collections.Generic;

public class HelpManager : MonoBehaviour 
{
	//Fields
	public List<HelpItem> m_ItemList;
	/// <summary>
	/// Category selector that starts at None; this class only initializes it and never changes it.
	/// </summary>
	public HelpScrollType m_currentHelpScreen = HelpScrollType.None;

	//Enums :)
	public enum HelpScrollType {HowToPlay, PlayCenter, Creation, PowerUps, TermsAndConditions, None}
	
	//Singleton implementation
	private static HelpManager m_Instance;
	/// <summary>
	/// Returns the instance set in Awake, or null before Awake and after OnDestroy.
	/// </summary>
	public static HelpManager Instance
	{
		get {return m_Instance;}
	}
	
	/// <summary>
	/// The first instance claims the static slot. Later ones only log an error but still call
	/// DontDestroyOnLoad, so they persist as well.
	/// </summary>
	private void Awake()
	{
		if(m_Instance == null)
			m_Instance = this;
		else
			Debug.LogError("More than one instance of HelpManager.", this);
		DontDestroyOnLoad(this);
	}
	
	private void OnDestroy()
	{
		m_Instance = null;
	}
	
	void Start () 
	{
		// Because this runs in Start, the language lookups happen after the Awake calls of objects
		// loaded with this one.
		InitDefaultInfos();
	}

	/// <summary>
	/// Each call replaces m_ItemList with a new list. Texture names are stored as plain strings,
	/// but titles and bodies are looked up by language key while the list is built, so a later
	/// language switch needs the list to be rebuilt.
	/// </summary>
	private void InitDefaultInfos()
	{
		m_ItemList = new List<HelpItem>();
		m_ItemList.Add(new HelpItem("Help_LinkingBlocks", Language.Get("550002"), HelpScrollType.HowToPlay, Language.Get("550003")));
		m_ItemList.Add(new HelpItem(string.Empty, Language.Get("550004"), HelpScrollType.HowToPlay, Language.Get("550005")));
		m_ItemList.Add(new HelpItem(string.Empty, Language.Get("550006"), HelpScrollType.HowToPlay, Language.Get("550007")));
		m_ItemList.Add(new HelpItem(string.Empty, Language.Get("550017"), HelpScrollType.PlayCenter, Language.Get("550018")));
		m_ItemList.Add(new HelpItem(string.Empty, Language.Get("550019"), HelpScrollType.PlayCenter, Language.Get("550020")));
		m_ItemList.Add(new HelpItem(string.Empty, Language.Get("550021"), HelpScrollType.PlayCenter, Language.Get("550022")));
		m_ItemList.Add(new HelpItem(string.Empty, Language.Get("550023"), HelpScrollType.PlayCenter, Language.Get("550024")));
		m_ItemList.Add(new HelpItem(string.Empty, Language.Get("550025"), HelpScrollType.PlayCenter, Language.Get("550026")));
		m_ItemList.Add(new HelpItem("Help_MoveCamera", Language.Get("550029"), HelpScrollType.Creation, Language.Get("550030")));
		m_ItemList.Add(new HelpItem("Help_RotateCamera", Language.Get("550054"), HelpScrollType.Creation, Language.Get("550055")));
		m_ItemList.Add(new HelpItem("Help_ZoomCamera", Language.Get("550056"), HelpScrollType.Creation, Language.Get("550057")));
		m_ItemList.Add(new HelpItem("Help_CenterCamera", Language.Get("550058"), HelpScrollType.Creation, Language.Get("550059")));
		m_ItemList.Add(new HelpItem("Help_UndoRedo", Language.Get("550031"), HelpScrollType.Creation, Language.Get("550032")));
		m_ItemList.Add(new HelpItem("Help_AddingBlocks", Language.Get("550060"), HelpScrollType.Creation, Language.Get("550061")));
		m_ItemList.Add(new HelpItem("Help_RemovingBloks", Language.Get("550062"), HelpScrollType.Creation, Language.Get("550063")));
		m_ItemList.Add(new HelpItem("Help_SwitchingBLocks", Language.Get("550064"), HelpScrollType.Creation, Language.Get("550065")));
		m_ItemList.Add(new HelpItem("Help_EyeDropper", Language.Get("550066"), HelpScrollType.Creation, Language.Get("550067")));
		m_ItemList.Add(new HelpItem("Help_MoreColors", Language.Get("550068"), HelpScrollType.Creation, Language.Get("550069")));
		m_ItemList.Add(new HelpItem("Help_MoreColors", Language.Get("550070"), HelpScrollType.Creation, Language.Get("550071")));
		m_ItemList.Add(new HelpItem("Help_Publishing", Language.Get("550033"), HelpScrollType.Creation, Language.Get("550034")));
		m_ItemList.Add(new HelpItem(string.Empty, Language.Get("550035"), HelpScrollType.Creation, Language.Get("550036")));
		m_ItemList.Add(new HelpItem(string.Empty, Language.Get("550037"), HelpScrollType.Creation, Language.Get("550038")));
		m_ItemList.Add(new HelpItem(string.Empty, Language.Get("550039"), HelpScrollType.Creation, Language.Get("550040")));
		m_ItemList.Add(new HelpItem("Help_ExplosiveBlock", Language.Get("550042"), HelpScrollType.PowerUps, Language.Get("550008")));
		m_ItemList.Add(new HelpItem("Help_TimeFreeze", Language.Get("550043"), HelpScrollType.PowerUps, Language.Get("550009")));
		m_ItemList.Add(new HelpItem("Help_GoldZap", Language.Get("550044"), HelpScrollType.PowerUps, Language.Get("550010")));
		m_ItemList.Add(new HelpItem(string.Empty, Language.Get("550075"), HelpScrollType.PowerUps, Language.Get("550074")));
		m_ItemList.Add(new HelpItem("Help_SurprisePower", Language.Get("550046"), HelpScrollType.PowerUps, Language.Get("550012")));
		m_ItemList.Add(new HelpItem("Help_Rainbow", Language.Get("550047"), HelpScrollType.PowerUps, Language.Get("550013")));
		m_ItemList.Add(new HelpItem("Help_ScoreBooster", Language.Get("550048"), HelpScrollType.PowerUps, Language.Get("550014")));
		m_ItemList.Add(new HelpItem("Help_ExtraRevolution", Language.Get("550080"), HelpScrollType.PowerUps, Language.Get("550082")));
		m_ItemList.Add(new HelpItem("Help_CoinGrabber", Language.Get("550081"), HelpScrollType.PowerUps, Language.Get("550083")));
		
		// The terms entry has an empty texture and title; only its body text is set.
		m_ItemList.Add(new HelpItem(string.Empty, string.Empty, HelpScrollType.TermsAndConditions, Language.Get("740001")));
	}
	
	/// <summary>
	/// Data record for one help entry. The constructor arguments map in order to texture, title,
	/// helpType and info.
	/// </summary>
	public class HelpItem
	{
		public HelpItem(string tex, string tit, HelpScrollType hT, string inf)
		{
			texture = tex;
			title = tit;
			helpType = hT;
			info = inf;
		}
		
		public string texture; //Texture path
		public string title; //Text or language path
		public HelpScrollType helpType;
		public string info; //Text or language path
	}
}
