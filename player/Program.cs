// The start: the host's part of the game. Sets the data folder and the server host from the command line,
// registers the scenes, loads the launcher scene and runs frames until the game quits or the frame limit,
// then tells the game's scripts that it closes.
using System;
using UnityEngine;

public static class Program
{
	public static int Main(string[] i_Args)
	{
		string vDataPath = System.IO.Path.Combine(Environment.CurrentDirectory, "playerdata");
		int vFrames = 600;
		for (int i = 0; i + 1 < i_Args.Length; i += 2)
		{
			switch (i_Args[i])
			{
				case "--data": vDataPath = i_Args[i + 1]; break;
				case "--host": ServerRequestManager.m_HostName = i_Args[i + 1]; break;
				case "--frames": vFrames = int.Parse(i_Args[i + 1]); break;
				default:
					Console.Error.WriteLine("usage: BloxxPlayer [--data folder] [--host host:port] [--frames count]");
					return 2;
			}
		}
		System.IO.Directory.CreateDirectory(vDataPath);
		Application.SetPersistentDataPath(vDataPath);
		Scenes.RegisterAll();
		Player.LoadLevelNow(LauncherScene.Name);
		for (int i = 0; i < vFrames && !Player.Quit; ++i)
		{
			Player.Frame();
		}
		Player.SendApplicationQuit();
		return 0;
	}
}
