/*
 * \file Language.cs
 * \brief Contains definition of Language class.
 */
using System.Collections.Generic;
using UnityEngine;

/*! \class Language
 *  \brief The game's texts by id, read once from the table Resources/Language/en.txt.
 *
 * Table format: one `id=text` per line (the text runs to the end of the line, `\n` in it is a line break);
 * empty lines and lines starting with # are skipped. An id missing from the table comes back as the id itself.
 */
public static class Language
{
	private const string m_TablePath = "Language/en";

	private static Dictionary<string, string> m_Texts;

	public static string Get(string i_Id)
	{
		if (m_Texts == null)
		{
			Load();
		}
		string vText;
		if (i_Id != null && m_Texts.TryGetValue(i_Id, out vText))
		{
			return vText;
		}
		return i_Id;
	}

	private static void Load()
	{
		m_Texts = new Dictionary<string, string>();
		TextAsset vTable = Resources.Load(m_TablePath, typeof(TextAsset)) as TextAsset;
		if (vTable == null)
		{
			Debug.Log("Language: no table at Resources/" + m_TablePath);
			return;
		}
		foreach (string vRawLine in vTable.text.Split('\n'))
		{
			string vLine = vRawLine.TrimEnd('\r');
			int vEqual = vLine.IndexOf('=');
			if (vLine.Length == 0 || vLine[0] == '#' || vEqual <= 0)
			{
				continue;
			}
			m_Texts[vLine.Substring(0, vEqual).Trim()] = vLine.Substring(vEqual + 1).Replace("\\n", "\n");
		}
		Debug.Log("Language: " + m_Texts.Count + " texts");
	}
}
