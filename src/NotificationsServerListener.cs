/*
 * Registers a server notification source with the manager at start and, when isEnabled, requests
 * on a loop, waiting the source's current refresh time before each request.
 */
using UnityEngine;
using System.Collections;
using Model;
public class NotificationsServerListener : MonoBehaviour
{
	GetNotificationsFromServer serverNotifier = new GetNotificationsFromServer();

	public bool isEnabled;

	void Start ()
	{
		LocalNotificationManager.GetInstance().AddNotifier(serverNotifier);
		if (isEnabled)
			Invoke ("StartRequestNotification", (float)serverNotifier.GetRefreshTime());

	}
	
	void StartRequestNotification()
	{
		StartCoroutine(RequestNotification());
	}
	
	IEnumerator RequestNotification()
	{
		yield return StartCoroutine(serverNotifier.RequestNotifications());
		Invoke("StartRequestNotification", (float)serverNotifier.GetRefreshTime());
	}
}
