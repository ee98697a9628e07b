// Stand-in for the Unify community wiki "Advanced C# Messenger": listeners registered by event name and called by Broadcast with 0, 1 or 2 arguments.
using System;
using System.Collections.Generic;

/// <summary>
/// Tolerant: removing an absent listener and broadcasting an event without listeners do nothing, and a
/// listener whose signature differs from the broadcast's is skipped. Listeners may add or remove listeners
/// while a broadcast runs; the broadcast calls the listeners registered when it began.
/// </summary>
public static class Messenger
{
	static readonly Dictionary<string, List<Delegate>> s_Listeners = new Dictionary<string, List<Delegate>>();
	static readonly object s_Lock = new object();

	public static void AddListener(string i_EventType, Callback i_Handler) { Add(i_EventType, i_Handler); }

	public static void RemoveListener(string i_EventType, Callback i_Handler) { Remove(i_EventType, i_Handler); }

	public static void Broadcast(string i_EventType)
	{
		foreach (Delegate vListener in Listeners(i_EventType))
		{
			Callback vCallback = vListener as Callback;
			if (vCallback != null)
				vCallback();
		}
	}

	/// <summary>Removes every listener of every event.</summary>
	public static void Cleanup()
	{
		lock (s_Lock)
		{
			s_Listeners.Clear();
		}
	}

	static void Add(string i_EventType, Delegate i_Handler)
	{
		if (i_EventType == null || i_Handler == null)
			return;
		lock (s_Lock)
		{
			List<Delegate> vList;
			if (!s_Listeners.TryGetValue(i_EventType, out vList))
			{
				vList = new List<Delegate>();
				s_Listeners.Add(i_EventType, vList);
			}
			vList.Add(i_Handler);
		}
	}

	// Removes the last registration equal to i_Handler (same method and target), like a delegate's -=.
	static void Remove(string i_EventType, Delegate i_Handler)
	{
		if (i_EventType == null || i_Handler == null)
			return;
		lock (s_Lock)
		{
			List<Delegate> vList;
			if (!s_Listeners.TryGetValue(i_EventType, out vList))
				return;
			int vIndex = vList.LastIndexOf(i_Handler);
			if (vIndex >= 0)
				vList.RemoveAt(vIndex);
			if (vList.Count == 0)
				s_Listeners.Remove(i_EventType);
		}
	}

	static Delegate[] Listeners(string i_EventType)
	{
		if (i_EventType == null)
			return new Delegate[0];
		lock (s_Lock)
		{
			List<Delegate> vList;
			if (!s_Listeners.TryGetValue(i_EventType, out vList))
				return new Delegate[0];
			return vList.ToArray();
		}
	}
}
