// The start: plays the engine's part for the game's first scene, then runs frames until stopped.
using System;
using System.Threading;
using UnityEngine;

namespace Player
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			int frames = args.Length > 0 ? int.Parse(args[0]) : -1;
			bool stop = false;
			System.Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop = true; };
			FirstScene.Create();
			for (int frame = 0; !stop && frame != frames; frame++)
			{
				Engine.RunFrame();
				Thread.Sleep(30);
			}
		}
	}
}
