/*
 * Gathers reminders from registered sources and schedules them as local notifications through one
 * lazily created shared instance; creating that instance also turns scheduling on. PushAll refills
 * the pending list from every source, sorts it by delay, thins it, and then schedules each
 * remaining entry with a badge number counting up from 1. Sources stay registered until they are
 * removed one by one or all at once by RemoveAll.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Model
{
	public class LocalNotificationManager
	{
		
		private static LocalNotificationManager instance;

		public double MinRefreshTimeIntervalInMins = 12 * 60;
		List<NotificationParams> notifications = new List<NotificationParams>();
		List<IGetNotifications> notifiers = new List<IGetNotifications>();

		void ClearPending()
		{
			notifications.Clear();
		}

		void FetchFromNotifiers()
		{
			ClearPending();
			foreach (IGetNotifications n in notifiers)
			{
				notifications.AddRange(n.GetFetchedNotifications());
			}
		}
		
		void SortNotifications()
		{
			notifications.Sort(delegate(NotificationParams left, NotificationParams right) {
				return (left.totalMins - right.totalMins);
			});
		}

		/// <summary>
		/// Relies on the prior sort. It drops entries under 2 minutes away and any entry less than
		/// MinRefreshTimeIntervalInMins (720 by default) after the last kept one. For example,
		/// delays 1, 30, 600 and 800 keep only 30 and 800, because 600-30 = 570 is below 720 while
		/// 800-30 = 770 is not.
		/// </summary>
		void RemoveByTimeInterval()
		{
			List<NotificationParams> newNotifications = new List<NotificationParams>();
			foreach (NotificationParams notification in notifications)
			{
				// skip some notifications
				if (notification.totalMins < 2)
					continue;

				if (newNotifications.Count == 0)
				{
					newNotifications.Add(notification);
					continue;
				}
				
				double timeDiff = notification.totalMins - newNotifications[newNotifications.Count - 1].totalMins;
				if (timeDiff < MinRefreshTimeIntervalInMins)
				{
					// skip notifications too close to each other
					continue;
				}
				
				newNotifications.Add(notification);
			}
			
			notifications = newNotifications;
		}

		public void RemoveAll()
		{
			notifiers.Clear();
		}
		
		public void AddNotifier(IGetNotifications notifier)
		{
			notifiers.Add(notifier);
		}
		
		public void RemoveNotifier(IGetNotifications notifier)
		{
			notifiers.Remove(notifier);
		}
		
		public void PushAll()
		{
			FetchFromNotifiers();
			SortNotifications();
			RemoveByTimeInterval();
			
			int badgeNumber = 0;
			foreach (NotificationParams n in notifications)
			{
				badgeNumber++;
				Debug.LogError(n.notificationBody);
				Notifications.SheduleLocal(n, badgeNumber);
			}
		}
		
		public void CancelAll()
		{
			Notifications.CancelAllLocal();
		}
		
		public static LocalNotificationManager GetInstance()
		{
			if (instance == null)
			{
				instance = new LocalNotificationManager();
				Notifications.Enable(true);
			}
			return instance;
		}
	}
	
	public class NotificationParams
	{
		public string notificationBody;
		public string notificationAction;
		public string soundFile;
		
		public int totalMins;
	}

	
}
