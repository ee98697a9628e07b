// Stand-in for the iOS keychain binding KeychainWrapperBinding: an in-memory keychain of strings by key.
using System;
using System.Collections.Generic;

public static class KeychainWrapperBinding
{
	static readonly Dictionary<string, string> s_Items = new Dictionary<string, string>();

	public static void setObject(string i_Key, string i_Value)
	{
		if (i_Key == null)
			return;
		s_Items[i_Key] = i_Value;
	}

	/// <summary>Null for a missing key. i_Service is not used for the lookup (one service).</summary>
	public static string getObject(string i_Key, string i_Service)
	{
		string vValue;
		if (i_Key != null && s_Items.TryGetValue(i_Key, out vValue))
			return vValue;
		return null;
	}

	#region Host side
	/// <summary>Empties the keychain.</summary>
	public static void Reset()
	{
		s_Items.Clear();
	}
	#endregion
}
