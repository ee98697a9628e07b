// Stand-in for the game's server: the console program. Usage: GameServer [port] [--key KEY] [--start-coins N] [--echo]
// (port 8790 by default, the game's default ServerRequestManager.m_HostName); runs until Ctrl+C.
using System;
using System.Globalization;
using System.Threading;

namespace GameServer
{
	public static class Program
	{
		public const int DefaultPort = 8790;

		public static int Main(string[] i_Args)
		{
			int vPort = DefaultPort;
			GameState vState = new GameState();
			bool vEcho = false;
			for (int i = 0; i < i_Args.Length; i++)
			{
				string vArg = i_Args[i];
				if (vArg == "--key" && i + 1 < i_Args.Length)
					vState.HashKey = i_Args[++i];
				else if (vArg == "--start-coins" && i + 1 < i_Args.Length)
					vState.StartCoins = long.Parse(i_Args[++i], CultureInfo.InvariantCulture);
				else if (vArg == "--echo")
					vEcho = true;
				else if (!int.TryParse(vArg, NumberStyles.None, CultureInfo.InvariantCulture, out vPort))
				{
					Console.Error.WriteLine("Usage: GameServer [port] [--key KEY] [--start-coins N] [--echo]");
					return 2;
				}
			}

			Server vServer;
			try
			{
				vServer = Server.Start(vPort, vState);
			}
			catch (Exception vError)
			{
				Console.Error.WriteLine("GameServer: cannot listen on 127.0.0.1:" + vPort + ": " + vError.Message);
				return 1;
			}
			vServer.Echo = vEcho;
			Console.WriteLine("GameServer listening on http://" + vServer.HostName + "/ (Ctrl+C stops it)");

			ManualResetEventSlim vQuit = new ManualResetEventSlim(false);
			Console.CancelKeyPress += (sender, e) => { e.Cancel = true; vQuit.Set(); };
			AppDomain.CurrentDomain.ProcessExit += (sender, e) => vQuit.Set();
			vQuit.Wait();
			vServer.Stop();
			Console.WriteLine("GameServer stopped.");
			return 0;
		}
	}
}
