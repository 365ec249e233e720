// Stands in for the native plug-in wrappers Flurry, AndroidNotification and MailComposer: calls are logged, notifications are recorded.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Flurry
{
	public static void LogEvent(string eventName)
	{
		Debug.Log("[Flurry] " + eventName);
	}
}

/// <summary>
/// Keeps the scheduled local notifications in scheduled, in the order they were sent.
/// </summary>
public static class AndroidNotification
{
	public class Scheduled
	{
		public long delaySeconds;
		public string message;
	}

	public static List<Scheduled> scheduled = new List<Scheduled>();

	public static void SendNotification(long delaySeconds, string title, string message, Color32 bgColor, bool sound, bool vibrate, bool lights)
	{
		Debug.Log("[AndroidNotification] in " + delaySeconds + " s: " + title + " " + message);
		scheduled.Add(new Scheduled { delaySeconds = delaySeconds, message = message });
	}

	public static void CancelAllNotifications()
	{
		scheduled.Clear();
	}
}

/// <summary>
/// There is no mail client: the composer never opens and never reports a result.
/// </summary>
public static class MailComposer
{
	public static event Action<string> mailComposerFinishWithResult;

	public static void ShowMailComposer(string subject, string body)
	{
		Debug.Log("[MailComposer] no mail client for: " + subject);
	}
}
