using System;
using System.Net;
using UnityEngine;

/// <summary>
/// Looks for a game host on the local network for the fight-on-clients path. No host announces
/// itself on this machine, so onFound is never called and the waiting popup times out.
/// </summary>
public static class ConnectionP2P
{
	public static void Discover(Action<IPAddress, int> onFound)
	{
		Debug.Log("[ConnectionP2P] No game host found on the local network");
	}
}
