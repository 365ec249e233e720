/*
 * Static wrapper that turns a reminder's delay in minutes into seconds for an Android local
 * notification. Scheduling is ignored until Enable(true) is called, while cancelling always goes
 * through.
 */
using UnityEngine;

namespace Model {
	public class Notifications {
		static bool enabled;

		public static void SheduleLocal(NotificationParams notification, int badgeNumber = 1)
		{
			if (!enabled)
			{
				return;
			}
			
			long totalSeconds = (long)notification.totalMins * 60;
			AndroidNotification.SendNotification(totalSeconds, "DalroLia!", notification.notificationBody, new Color32(), true, true, true);
		}
		
		public static void CancelAllLocal()
		{
			AndroidNotification.CancelAllNotifications();
		}
		
		public static void Enable(bool enable)
		{
			enabled = enable;
		}
		
		public static bool Enabled()
		{
			return enabled;
		}
	}
}
