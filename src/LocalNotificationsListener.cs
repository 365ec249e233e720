using UnityEngine;
using Model;

public class LocalNotificationsListener : MonoBehaviour
{
	/// <summary>
	/// Despite its name, the flag is true when the game is paused: reminders are scheduled while
	/// away and removed on return.
	/// </summary>
	protected void OnApplicationPause(bool focus)
	{
		if (focus)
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
