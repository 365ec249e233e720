using UnityEngine;

/// <summary>
/// The project's log: every line goes to the engine's Debug log; TODO lines are marked as such.
/// </summary>
public static class Log
{
	public static void Message(string message)
	{
		Debug.Log(message);
	}

	public static void Warning(string message)
	{
		Debug.LogWarning(message);
	}

	public static void Error(string message)
	{
		Debug.LogError(message);
	}

	public static void TODO(string message)
	{
		Debug.Log("TODO: " + message);
	}
}
