// The start: runs the lobby and match servers' stand-ins, plays the engine's part for the game's first scene, then runs frames until stopped.
using System;
using System.Threading;
using UnityEngine;

namespace Player
{
	public static class Program
	{
		/// <summary>
		/// Arguments: the number of frames to run (all until Ctrl+C when left out) and the server's port.
		/// </summary>
		public static void Main(string[] args)
		{
			int frames = args.Length > 0 ? int.Parse(args[0]) : -1;
			GameServer.LobbyServer server = new GameServer.LobbyServer(args.Length > 1 ? int.Parse(args[1]) : 10006);
			server.Start();
			GameServer.MatchServer match = new GameServer.MatchServer(server, server.Port + 1);
			match.Start();
			server.matchPort = match.Port;
			DalroLiaLauncher.CONNECT_DOMAIN = "localhost:" + server.Port;
			bool stop = false;
			System.Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop = true; };
			FirstScene.Create();
			for (int frame = 0; !stop && frame != frames; frame++)
			{
				Engine.RunFrame();
				Thread.Sleep(30);
			}
			Stop(server, match);
		}

		/// <summary>
		/// The start's stop: the game leaves the screen first, as on a phone, then the servers go.
		/// </summary>
		public static void Stop(GameServer.LobbyServer server, GameServer.MatchServer match)
		{
			Engine.Pause();
			match.Stop();
			server.Stop();
		}
	}
}
