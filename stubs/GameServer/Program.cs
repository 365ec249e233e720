// Runs the stand-in of the game's lobby server alone: dotnet run --project stubs/GameServer [-- port]
using System;
using System.Threading;

namespace GameServer
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			LobbyServer server = new LobbyServer(args.Length > 0 ? int.Parse(args[0]) : 10006);
			server.Start();
			Console.WriteLine("[server] lobby on localhost:" + server.Port + ", Ctrl+C stops it");
			ManualResetEvent stop = new ManualResetEvent(false);
			Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
			stop.WaitOne();
			server.Stop();
		}
	}
}
