/*
 * At startup, cancels all scheduled reminders and registers itself with the shared notification
 * manager as a source of the player's notification list, or of an empty list.
 */
using UnityEngine;
using System.Collections.Generic;
using Model;

public class LineServerNotificationListener
	: LocalNotificationsListener
	, IGetNotifications
{
	void Start()
	{
		LocalNotificationManager.GetInstance().CancelAll();
		LocalNotificationManager.GetInstance().AddNotifier(this);
	}
		
	public List<NotificationParams> GetFetchedNotifications()
	{
		if (CD.player.notifications != null)
			return CD.player.notifications.n;
		return new List<NotificationParams>();
	}
	
}
