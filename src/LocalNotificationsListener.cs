using UnityEngine;
using Model;

public class LocalNotificationsListener : MonoBehaviour
{
	/// <summary>
	/// The flag is true when the game is paused: reminders are scheduled while away and removed on
	/// return.
	/// </summary>
	protected void OnApplicationPause(bool paused)
	{
		if (paused)
		{
			LocalNotificationManager.GetInstance().CancelAll();
			LocalNotificationManager.GetInstance().PushAll();
		}
		else
		{
			LocalNotificationManager.GetInstance().CancelAll();
		}
	}
}
