using System;
using System.Diagnostics;
using System.Threading;
using UnityEngine;

/// <summary>
/// Runs the engine stand-in's frame loop for the tests that need it.
/// </summary>
public static class Frames
{
	/// <summary>
	/// Runs frames until the condition holds; false when it still doesn't after the given seconds.
	/// </summary>
	public static bool RunUntil(Func<bool> condition, double seconds = 10)
	{
		Stopwatch clock = Stopwatch.StartNew();
		while (!condition())
		{
			if (clock.Elapsed.TotalSeconds > seconds)
				return false;
			Engine.RunFrame();
			Thread.Sleep(1);
		}
		return true;
	}

	public static void Run(int count)
	{
		for (int i = 0; i < count; i++)
			Engine.RunFrame();
	}
}
