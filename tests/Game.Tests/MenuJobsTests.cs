/*
 * Drives menu jobs on a freshly started scene. The cd field starts the engine for each test; each
 * test then sets up a profile, queue or platform, runs frames with Frames, and reads back the
 * dialogs and components the engine holds.
 */
using System;
using System.Linq;
using System.Reflection;
using Model;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// The menu's jobs: screens, tutorials, notices, restart, ads.
/// </summary>
public class MenuJobsTests
{
	/// <summary>
	/// xUnit builds a new instance for every test, so each test begins from its own Scene.Start.
	/// </summary>
	readonly GameObject cd = Scene.Start();

	[Fact]
	public void ScreenTutorialIsShownOnceAndRecorded()
	{
		Scene.Profile(2);
		TutorialManager tutorials = TutorialManager.GetInstance();
		CD.OnMenu();
		TutorialBase tutorial = tutorials.activeTutorial;
		Assert.NotNull(tutorial);
		Assert.NotNull(tutorial.transform.parent.GetComponent<ControlDialogMenuLine>());
		// After ShowMessage, the tutorial's single key counts as shown and the menu dialog as
		// visited. That is why the second OnMenu finds no TutorialBase to start.
		tutorial.ShowMessage(string.Empty);
		Assert.True(TutorialBase.IsTutorialShown(tutorials.friendRewardTutorPrefab.tutorKeys.Single()));
		Assert.True(TutorialManager.IsDialogVisited(typeof(ControlDialogMenuLine).ToString()));
		CD.OnMenu();
		Assert.Null(Object.FindObjectOfType(typeof(TutorialBase)));
	}

	static string[] Notices()
	{
		// Reads the label text of every in-game notification object now alive; the array is empty
		// when none is shown.
		return Object.FindObjectsOfType(typeof(DialogIngameNotification)).Cast<DialogIngameNotification>().Select(n => n.label.Text).ToArray();
	}

	[Fact]
	public void InGameNoticesShowOneAtATime()
	{
		Scene.Profile(5);
		IngameNotifications.Instance.AddToQueue(new IngameNotification("first", string.Empty, IngameNotification.Type.DEFAULT));
		IngameNotifications.Instance.AddToQueue(new IngameNotification("second", string.Empty, IngameNotification.Type.DEFAULT));
		// After one frame, only the first queued notice is on screen and the second is still
		// waiting.
		Frames.Run(1);
		Assert.Equal(new[] { "first" }, Notices());
		// First waits until "first" is gone, then until something is shown again. The second
		// notice therefore only appears after the first has left.
		Assert.True(Frames.RunUntil(() => Notices().Length != 1 || Notices()[0] != "first"));
		Assert.True(Frames.RunUntil(() => Notices().Length != 0));
		Assert.Equal(new[] { "second" }, Notices());
	}

	[Theory]
	[InlineData(RuntimePlatform.IPhonePlayer, typeof(AdvertisementIOS))]
	[InlineData(RuntimePlatform.Android, typeof(AdvertisementAndroid))]
	[InlineData(RuntimePlatform.OSXEditor, typeof(AdvertisementUnity))]
	[InlineData(RuntimePlatform.LinuxPlayer, null)]
	public void AdvertisementPicksItsWrapperByPlatform(RuntimePlatform platform, Type wrapper)
	{
		Application.platform = platform;
		Advertisement advertisement = new GameObject("Advertisement").AddComponent<Advertisement>();
		Frames.Run(1);
		// The chosen wrapper sits in a private field, which is read by reflection. On LinuxPlayer
		// no wrapper is made, so GetType is never reached and null is compared.
		object implementation = typeof(Advertisement).GetField("implementation", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(advertisement);
		Assert.Equal(wrapper, implementation?.GetType());
	}
}
