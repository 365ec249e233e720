using Model;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// What the player's device keeps: settings and the licence.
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
}
