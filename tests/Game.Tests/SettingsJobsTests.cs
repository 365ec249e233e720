using System.Collections.Generic;
using System.Linq;
using Model;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// What the player's device keeps: settings, the licence, local reminders.
/// </summary>
public class SettingsJobsTests
{
	readonly GameObject cd = Scene.Start();

	[Fact]
	public void SettingsAndProgressSurviveARestart()
	{
		PlayerProfile player = Scene.Profile(5);
		ControlDialogSettings settings = Scene.Dialog<ControlDialogSettings>();
		settings.SendMessage("OnSound");
		settings.SendMessage("OnSetLocaleRu");
		player.personalSettings.SetTournament(4);
		player.personalSettings.Save();
		Engine.Reset();
		Assert.Equal("ru", new CommonSettings().GetLocale());
		Assert.True(new CommonSettings().GetPrefs().GetBool("mute"));
		Assert.Equal(4, new Model.Player(player.personalSettings.GetMemberNo()).GetTournament());
	}

	[Fact]
	public void SurvivalPastTheLicencesLastTournamentAsksForTheFullVersion()
	{
		Scene.Profile(5);
		CD.player.personalSettings.SetTournamentSurvival(License.GetMaxTournament());
		ControlDialogSurvival survival = Scene.Dialog<ControlDialogSurvival>();
		survival.transform.parent = cd.transform;
		Frames.Run(30);
		Assert.Equal("", Application.loadedLevelName);
		DialogMessageBox box = (DialogMessageBox)Object.FindObjectOfType(typeof(DialogMessageBox));
		Assert.Equal("OnBuyFullVersion", box.eventName);
		Assert.Same(survival.gameObject, box.handler);
	}

	[Fact]
	public void RemindersAreScheduledWhenTheGamePausesTwelveHoursApart()
	{
		PlayerProfile player = Scene.Profile(5);
		player.sync.notifies = new PlayerProfile.Notifications();
		foreach (int minutes in new[] { 900, 60, 1, 300 })
			player.notifications.n.Add(new NotificationParams { notificationBody = "in " + minutes, totalMins = minutes });
		GameObject services = GameObject.Find("Services");
		services.SendMessage("OnApplicationPause", true);
		Assert.Equal(new[] { "in 60", "in 900" }, AndroidNotification.scheduled.Select(n => n.message));
		Assert.Equal(new long[] { 3600, 54000 }, AndroidNotification.scheduled.Select(n => n.delaySeconds));
		services.SendMessage("OnApplicationPause", false);
		Assert.Empty(AndroidNotification.scheduled);
	}
}
