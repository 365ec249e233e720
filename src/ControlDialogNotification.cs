using System;
using UnityEngine;

/// <summary>
/// Server notice popup: its image and, when asked, the time left; closing it reports
/// OnClosePopUpDialog to the handler.
/// </summary>
public class ControlDialogNotification : DialogMessageBox
{
	public Sprite image;
	public GameObject clock;
	public SpriteText time;

	public void Init(Model.PlayerProfile.Events.Notification notification)
	{
		eventName = "OnClosePopUpDialog";
		StartCoroutine(Utils.UpdateSprite(image, notification.imageUrl));
		clock.SetActive(notification.showTimer);
		// remainTime is in minutes, as on the menu banner.
		TimeSpan span = TimeSpan.FromMinutes(notification.remainTime);
		time.Text = span.Days + Locale.T("days_as_d") + " " + span.Hours + Locale.T("hours_as_h") + " " + span.Minutes + Locale.T("minutes_as_m");
	}
}
