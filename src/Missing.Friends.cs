// Temporary (Friends): the game's own members that a later issue writes for real. Every body throws.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using UnityEngine;

public class DebugScreen
{
	public static void Log(string message) { throw new NotImplementedException(); }
}
