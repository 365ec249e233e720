// Runs the stand-ins of the game's lobby and match servers alone: dotnet run --project stubs/GameServer [-- port]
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
			MatchServer match = new MatchServer(server, server.Port + 1);
			match.Start();
			server.matchPort = match.Port;
			Console.WriteLine("[server] lobby on localhost:" + server.Port + ", match server on localhost:" + match.Port + ", Ctrl+C stops it");
			ManualResetEvent stop = new ManualResetEvent(false);
			Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
			stop.WaitOne();
			match.Stop();
			server.Stop();
		}
	}
}
