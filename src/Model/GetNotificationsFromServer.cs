/*
 * Holds the last notification list taken from a server reply and the delay before the next
 * request, and offers that list to the notification manager as a source. FinishGetNotifiaction
 * decodes a reply. On success it replaces the list and adopts the server's refresh time. On an
 * error or an undecodable reply it keeps the old list, uses the current timeout as the next delay
 * and doubles the timeout.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Model
{
	
	public class GetNotificationsFromServer : IGetNotifications
	{
		public class Response
		{
			public List<NotificationParams> notifications;
			public double refreshTime;
		}
		
		private double connectionTimeOutInSeconds = 60;
		private double refreshTime = 60;
		protected List<NotificationParams> notifications = new List<NotificationParams>();
		
		public GetNotificationsFromServer()
		{
			
		}
		
		public List<NotificationParams> GetFetchedNotifications()
		{
			return notifications;
		}
		
		public IEnumerator RequestNotifications()
		{
			Debug.Log("server get notifications...");
			Debug.LogError("TODO make notification recieved from socket connetion");
			yield break;
		}
		
		public double GetRefreshTime()
		{
			return refreshTime;
		}
		
		protected void FinishGetNotifiaction(WWW web)
		{
			Debug.Log("finish get notifications");
			
			if (!string.IsNullOrEmpty(web.errorOrInvalidJson()))
			{
				Debug.LogError("[GetNotificationsFromServer] get notifications error " + web.error);
				// Repeated failures give delays of 60, 120 and then 240 seconds, because nothing
				// in this class lowers the timeout again after a success.
				refreshTime = connectionTimeOutInSeconds;
				connectionTimeOutInSeconds *= 2;
				return;
			}
			
			Debug.Log(web.text);
			
			Response data = MiniJSON.JsonDecode<Response> (new Response (), web.text);
			if (data == null)
			{
				Debug.LogError("[GetNotificationsFromServer] get notifications invalid response " + web.text);
				refreshTime = connectionTimeOutInSeconds;
				connectionTimeOutInSeconds *= 2;
				return;
			}
			
			notifications.Clear();
			notifications.AddRange(data.notifications);
			refreshTime = data.refreshTime;
		}
		
	}
}
