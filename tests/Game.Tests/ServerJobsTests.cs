/*
 * Runs the game's real login and screen code against a lobby server and a match server that the
 * fixture starts itself. The order matters: the lobby starts, the match server is built on it and
 * started, the lobby learns the match port, and the client is pointed at the lobby's localhost
 * port. Only then does the scene start, and the constructor waits for authentication and the menu.
 * Tests press buttons through SendMessage and wait on frames for the server's replies. Dispose
 * stops both servers and resets the engine.
 */
using System;
using System.Linq;
using GameServer;
using Model;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// The jobs that talk to the game's server, each from the first scene logged in to the lobby
/// server's stand-in on a free localhost port, its match server beside it.
/// </summary>
public partial class ServerJobsTests : IDisposable
{
	/// <summary>
	/// xUnit builds a new instance for each test, so every test gets its own pair of servers and
	/// its own login.
	/// </summary>
	readonly LobbyServer server = new LobbyServer();
	readonly MatchServer match;

	public ServerJobsTests()
	{
		server.Start();
		match = new MatchServer(server);
		match.Start();
		// The port is read after the match server has started. The login hands it to the client,
		// as LogInReachesTheMenuWithTheServersProfile checks.
		server.matchPort = match.Port;
		DalroLiaLauncher.CONNECT_DOMAIN = "localhost:" + server.Port;
		ServerGameSettings.ResetUnigueId();
		Scene.Start();
		// Waits up to Frames' default 10 seconds for the login and the menu. If the login never
		// comes, the constructor's assert fails.
		Assert.True(Frames.RunUntil(() => CD.isAuthenticated() && Find<ControlDialogMenuLine>() != null));
	}

	// What a restart of the game clears: the shops' caches and the server's name.
	public void Dispose()
	{
		ShopProviders.magicShop().Reset();
		ShopProviders.armorShop(Model.Armor.Type.Count, string.Empty, 0).Reset();
		ServerGameSettings.SetDomainName(null);
		// The servers are stopped before the engine reset, the last step.
		match.Stop();
		server.Stop();
		Engine.Reset();
	}

	static T Find<T>() where T : Object
	{
		// Returns the first live object of that type, or null when there is none. Callers such as
		// Friends rely on that null with ?. while they wait.
		return (T)Object.FindObjectOfType(typeof(T));
	}

	// The message box showing that text, if one is shown.
	internal static DialogMessageBox Shown(string key)
	{
		// Boxes without a label are skipped, and the key is compared through its localized text.
		// The result is null when no box shows it.
		return Object.FindObjectsOfType(typeof(DialogMessageBox)).Cast<DialogMessageBox>().FirstOrDefault(box => box.label != null && box.label.Text == Locale.T(key));
	}

	// What the player typed into a message box's text field.
	internal static Control Typed(string text)
	{
		// Builds only a box with a child field holding the text, and returns the box's
		// DialogMessageBox as a Control.
		GameObject box = new GameObject("box");
		GameObject field = new GameObject("field");
		field.transform.parent = box.transform;
		field.AddComponent<UITextField>().Text = text;
		return box.AddComponent<DialogMessageBox>();
	}

	// A request as the game's own code sends it, and its reply.
	static T Ask<T>(string url, string body = "") where T : class, new()
	{
		T reply = null;
		// The reply stays null until the callback runs. RunUntil drives the frames the coroutine
		// needs, and a reply that never comes fails the assert after 10 seconds.
		CD.Get.StartCoroutine(CD.serverQuery.GetResponse<T>(url, (r, a) => reply = r, body));
		Assert.True(Frames.RunUntil(() => reply != null));
		return reply;
	}

	// Logs in as the player of that uniqueId (a new one when null), as a fresh start of the game would.
	static void LogInAs(string uniqueId)
	{
		// Deleting the key makes the login create a new member; setting it logs in as that member
		// again.
		if (uniqueId == null)
			PlayerPrefs.DeleteKey("UniqueID");
		else
			PlayerPrefs.SetString("UniqueID", uniqueId);
		ServerGameSettings.ResetUnigueId();
		long before = CD.core.memberNo;
		CD.Get.SSLogin();
		// The wait holds until the member number has changed and the client is authenticated, so
		// LogInAs must always switch to a different member from the current one.
		Assert.True(Frames.RunUntil(() => CD.core.memberNo != before && CD.isAuthenticated()));
	}

	[Fact]
	public void LogInReachesTheMenuWithTheServersProfile()
	{
		// These are the server's defaults for a new member: the name Incognito, 1000 gold and the
		// normal_player class.
		Assert.Equal("Incognito", CD.player.name);
		Assert.Equal(1000, CD.player.gold);
		Assert.Equal("normal_player", CD.player.career);
		Assert.Equal(server.matchPort, CD.serverGame.port);
	}

	[Fact]
	public void ARestartReachesTheMenuAgainAsTheSameMember()
	{
		long memberNo = CD.core.memberNo;
		GameObject menu = Find<ControlDialogMenuLine>().gameObject;

		CD.RestartGame();

		Assert.True(Frames.RunUntil(() => Application.loadedLevelName == "logo" && CD.isAuthenticated() && Find<ControlDialogMenuLine>() != null));
		// The old menu object has been destroyed by the restart. Unity's == null is true for a
		// destroyed object.
		Assert.True(menu == null);
		Assert.Equal(memberNo, CD.core.memberNo);
	}

	[Fact]
	public void ALostConnectionLogsInAgainAsTheSameMember()
	{
		long memberNo = CD.core.memberNo;
		server.Disconnect();
		// The server drops the socket, and the test waits until the client has noticed before it
		// reports the lost connection.
		Assert.True(Frames.RunUntil(() => ServerSocketConnector.Get.isDisconnected()));

		CD.Get.ToOnConnectionLost();

		// Reconnecting, logging in and reaching the menu keep the same member number.
		Assert.True(Frames.RunUntil(() => ServerSocketConnector.Get.isConected() && CD.isAuthenticated() && Find<ControlDialogMenuLine>() != null));
		Assert.Equal(memberNo, CD.core.memberNo);
	}

	[Fact]
	public void StoppingTheStartAfterABattleSchedulesTheReminderOfTheStaminasReturn()
	{
		// Reports an offline battle with result 2, which uses up PvP stamina before the stop.
		Ask<ServerGameMessages.BattleFinishResponse>(ServerGameMessages.getOfflineBattleResultsUrl(), "{\"result\":2}");

		Player.Program.Stop(server, match);

		AndroidNotification.Scheduled reminder = Assert.Single(AndroidNotification.scheduled);
		// Exactly one reminder is scheduled, and its delay equals the PvP stamina's
		// restorationPeriod.
		Assert.Equal(CD.player.staminaPvp.restorationPeriod, reminder.delaySeconds);
	}

	[Fact]
	public void TheNickAndTheFaceAreChangedOnTheServer()
	{
		Find<ControlDialogMenuLine>().SendMessage("OnProfile");
		// A first visit of the profile opens the face picker.
		ControlDialogSelectFace faces = Find<ControlDialogSelectFace>();
		// Selects the man2 face. The test then waits until the server's reply has set it on the
		// player's knight.
		faces.GetComponentsInChildren<SelectFaceButton>().Single(b => b.face == KnightHead.FaceType.man2).SendMessage("OnClick");
		faces.SendMessage("OnCloseFaceSelector");
		Assert.True(Frames.RunUntil(() => CD.player.knight.face == (int)KnightHead.FaceType.man2));

		Find<ControlDialogProfileView>().SendMessage("OnChangeName");
		DialogMessageBox box = Find<DialogEditNick>().GetComponentsInChildren<DialogMessageBox>().Single();
		// Types the new nick into the one text field of the edit box.
		box.GetComponentInChildren<UITextField>().Text = "Percival";
		box.SendMessage("OnDialogOk");
		Assert.True(Frames.RunUntil(() => CD.player.name == "Percival"));
	}

	[Fact]
	public void TheGatchaBoxGivesTheServersItem()
	{
		Find<ControlDialogMenuLine>().SendMessage("OnGatcha");
		ControlDialogGatchaSelector gatcha = Find<ControlDialogGatchaSelector>();
		gatcha.SendMessage("OnSelectCategoriesArmor");
		gatcha.SendMessage("OnSelectBoxCenter");

		// The prize window opens once the server has answered, and by then one play is counted.
		Assert.True(Frames.RunUntil(() => gatcha.WindowPrize.activeSelf));
		Assert.Equal(1, CD.player.gatchaInfo.playingCount);
		Assert.NotEqual("", gatcha.prizeItem.name.Text);
	}

	[Fact]
	public void ATitleIsChosenFromTheServersList()
	{
		Find<ControlDialogMenuLine>().SendMessage("OnProfile");
		Find<ControlDialogProfileView>().SendMessage("OnSelectTitle");
		ControlDialogTitles titles = Find<ControlDialogTitles>();
		Assert.True(Frames.RunUntil(() => titles.GetComponentsInChildren<TitleItemButton>().Any()));
		// Picks the first title the player may use. The server's reply then sets it as the
		// player's title and marks it used.
		TitleItemButton squire = titles.GetComponentsInChildren<TitleItemButton>().First(b => b.title.isAccessible);

		squire.SendMessage("OnUseTitle");

		Assert.True(Frames.RunUntil(() => CD.player.title != null));
		Assert.Equal(squire.title.name, CD.player.title.name);
		Assert.True(squire.title.isUsed);
	}

	// The friends screen asks a player still named Incognito for a name first.
	static ControlDialogFriendsDetail Friends(string name)
	{
		Find<ControlDialogMenuLine>().SendMessage("OnFriends");
		DialogMessageBox box = Find<DialogEditNick>().GetComponentsInChildren<DialogMessageBox>().Single();
		box.GetComponentInChildren<UITextField>().Text = name;
		box.SendMessage("OnDialogOk");
		// Waits for the friends screen to reach its add-friends part; ?. keeps the condition false
		// while the screen is not there yet.
		Assert.True(Frames.RunUntil(() => Find<ControlDialogFriendsDetail>()?.GetComponentsInChildren<ControlDialogAddFriends>().Any() == true));
		return Find<ControlDialogFriendsDetail>();
	}

	[Fact]
	public void AFriendIsFoundInvitedAndAccepted()
	{
		string first = PlayerPrefs.GetString("UniqueID");
		// Saves the first member's id and number, then logs in as a new member, which becomes the
		// second.
		long firstNo = CD.core.memberNo;
		LogInAs(null);
		long secondNo = CD.core.memberNo;
		string second = PlayerPrefs.GetString("UniqueID");

		Friends("Galahad");
		ControlDialogAddFriends search = Find<ControlDialogAddFriends>();
		// The partial name "Incog" finds the first member, who is still named Incognito.
		search.textField.Text = "Incog";
		search.SendMessage("OnSearchFriends");
		Assert.True(Frames.RunUntil(() => search.GetComponentsInChildren<ControlDialogAddFriendCell>().Any(c => c.friend.memberNo == firstNo)));
		ControlDialogAddFriendCell found = search.GetComponentsInChildren<ControlDialogAddFriendCell>().First(c => c.friend.memberNo == firstNo);
		search.SendMessage("OnSendRequest", found);
		// Once the request has been sent, the cell's add button has been destroyed.
		Assert.True(Frames.RunUntil(() => found.addButton == null));

		LogInAs(first);
		// Back as the first member, named Lancelot, the requests list shows the second member's
		// invitation ready to accept.
		Friends("Lancelot").SendMessage("OnFriendsRequests");
		ControlDialogFriendsRequests requests = Find<ControlDialogFriendsRequests>();
		Assert.True(Frames.RunUntil(() => requests.GetComponentsInChildren<ControlDialogAddFriendCell>().Any(c => c.friend.memberNo == secondNo && c.friend.canInvite)));
		requests.SendMessage("OnAcceptInvitation", requests.GetComponentsInChildren<ControlDialogAddFriendCell>().First(c => c.friend.memberNo == secondNo));

		Assert.True(Frames.RunUntil(() => CD.player.friends.friends.Any(f => f.memberNo == secondNo)));

		Find<ControlDialogFriendsDetail>().SendMessage("OnFriendsList");
		ControlDialogFriendsList table = Find<ControlDialogFriendsList>();
		Assert.True(Frames.RunUntil(() => table.GetComponentsInChildren<ControlFriendsLine>().Length == 2));
		// OrderBy on n == secondNo puts false before true, so the first member's line comes before
		// the second's.
		Assert.Equal(new[] { firstNo, secondNo }, table.GetComponentsInChildren<ControlFriendsLine>().Select(l => l.friend.memberNo).OrderBy(n => n == secondNo));

		// The friend, fought while away, finds the battle listed at the next login, and closes the list.
		table.SendMessage("OnNonSyncFight", table.GetComponentsInChildren<ControlFriendsLine>().First(l => l.friend.memberNo == secondNo));
		// The second member is fought while logged out. The results list waits for them at their
		// next login.
		BattleJobsTests.Ride(Scene.Loaded<ControlDialogOfflineBattle>("battleOffline"), "Body");
		LogInAs(second);
		ControlDialogPrizeOfflineList results = Opened<ControlDialogPrizeOfflineList>();
		Assert.True(Frames.RunUntil(() => results.GetComponentsInChildren<ControlPrizeOfflineItem>().Length == 1));
		results.SendMessage("OnClose");
		Assert.True(Frames.RunUntil(() => results == null));
	}

	[Fact]
	public void QuestsAreFetchedMarkedSeenAndAbandoned()
	{
		CD.OnQuests();
		ControlDialogQuests quests = Find<ControlDialogQuests>();
		// Waits for two filled quest entries. While they are new, each entry's glow is on.
		Assert.True(Frames.RunUntil(() => quests.GetComponentsInChildren<QuestEntry>().Count(e => e.data != null) == 2));
		Assert.All(quests.GetComponentsInChildren<QuestEntry>(), e => Assert.True(e.glow.activeSelf));

		quests.SendMessage("OnDialogCancel");
		CD.OnQuests();
		// Closing and opening the quests again turns every glow off, so the quests now count as
		// seen.
		Assert.True(Frames.RunUntil(() => quests.GetComponentsInChildren<QuestEntry>().All(e => !e.glow.activeSelf)));

		QuestEntry entry = quests.GetComponentsInChildren<QuestEntry>()[0];
		long abandoned = entry.data.id;
		entry.SendMessage("OnDialogCancel");
		// Cancelling an entry asks for confirmation, and OK abandons the quest. The entry is then
		// refilled with a different quest, marked exchanged.
		quests.GetComponentsInChildren<DialogMessageBox>().Single().SendMessage("OnDialogOk");
		Assert.True(Frames.RunUntil(() => entry.data.id != abandoned));
		Assert.True(entry.data.exchanged);
	}

	[Fact]
	public void TheFirstBattleOfADayOpensTheDailyPrizeAndTheHistoryListsIt()
	{
		Find<ControlDialogMenuLine>().SendMessage("OnPvp");
		FightButtonsOn().SendMessage("OnNonSyncBotFight");
		BattleJobsTests.Ride(Scene.Loaded<ControlDialogOfflineBattle>("battleOffline"), "Body");
		// The day's first battle opens the daily prize once the battle is over.
		Assert.True(Frames.RunUntil(() => Find<DialogDailyPrize>() != null));

		Find<ControlDialogMenuLine>().SendMessage("OnProfile");
		Find<ControlDialogProfileView>().SendMessage("OnHistory");
		ControlDialogPrizeOfflineList history = Find<ControlDialogPrizeOfflineList>();
		Assert.True(Frames.RunUntil(() => history.GetComponentsInChildren<ControlPrizeOfflineItem>().Any()));
		history.SendMessage("OnTrophiesRating");
		// The trophies rating lists a line with the player's own name.
		Assert.Contains(history.GetComponentsInChildren<ControlStatisticsLine>(), l => l.name.Text == CD.player.name);
	}

	[Fact]
	public void AnAsynchronousBattleIsFoughtAgainstTheServersBot()
	{
		int gold = CD.player.gold;

		PvpScreen().SendMessage("OnNonSyncBotFight");
		ControlDialogOfflineBattle battle = Scene.Loaded<ControlDialogOfflineBattle>("battleOffline");
		BattleJobsTests.Ride(battle, "Body");

		Assert.True(Frames.RunUntil(() => Find<ControlDialogPrizeGameServer>() != null));
		Assert.True(battle.GetResults().IsLeftKnightWin());
		Assert.True(CD.player.gold > gold);
		// The win is paid in gold and uses up one PvP stamina.
		Assert.Equal(1, CD.player.staminaPvp.used);
	}

	/// <summary>
	/// A player who has seen every tutorial rides the first castle's first battle from the map:
	/// the win is counted, reported and paid, its stars kept, and closing the prizes goes back to the
	/// tournament.
	/// </summary>
	[Fact]
	public void ACampaignBattleWonIsReportedAndItsStarsKept()
	{
		// With every tutorial marked shown, none can interrupt the ride.
		TutorialManager.SetAllTutorialShown();
		Statistics statistics = Statistics.Instance;
		// Saves the counters beforehand, so each one can be checked to have grown by exactly this
		// one battle.
		int battles = statistics.battlesCount, wins = statistics.winsCount, hits = statistics.hits, gold = CD.player.gold;
		ControlDialogTournament tournament = Castle(1, 5, 0);
		ControlDialogBattle battle = Scene.Loaded<ControlDialogBattle>("battle");

		BattleJobsTests.Ride(battle, "Body");

		BattleResults results = battle.GetResults();
		Assert.True(results.IsLeftKnightWin());
		Assert.Equal(battles + 1, statistics.battlesCount);
		Assert.Equal(wins + 1, statistics.winsCount);
		// Hits grow by the battle's round count, and the battle count is also kept in prefs under
		// the Statistic node.
		Assert.Equal(hits + results.GetRoundsCount(), statistics.hits);
		Assert.Equal(battles + 1, CD.player.personalSettings.GetPrefs().GetNode("Statistic").GetInt("battlesCount"));
		Assert.Equal(results.GetStars(), CD.player.personalSettings.GetBattleStars(1, 0));
		Assert.True(Frames.RunUntil(() => Find<ControlDialogPrizeCampaign>() != null));
		// The campaign stores the stars as a string, at index 0, the first battle.
		Assert.Equal(results.GetStars().ToString(), CD.player.campaign.stars[0]);
		Assert.Contains(battle.objectives, o => o.id == QuestObjectives.AsKnightWinCount);
		Assert.True(CD.player.gold > gold);
		BackToTheRivals(tournament, battle);
	}

	/// <summary>
	/// A win on the first castle's fourth rival leaves the second castle locked on the map; the
	/// last rival's win goes on to the map with the second castle open, where closing the reward
	/// moves the hero on to it.
	/// </summary>
	[Fact]
	public void WinningACastlesLastRivalOpensTheNextOnTheMap()
	{
		TutorialManager.SetAllTutorialShown();
		// Records battle 2 of tournament 1 as won before the ride starts.
		CD.player.personalSettings.SetBattleWin(1, 2);
		ControlDialogTournament tournament = Castle(1, 5, 3);
		ControlDialogMapView map = Find<ControlDialogMapView>();
		// The map counts as shown when it has moved back to z 0 and its scroll view takes input
		// again.
		Func<bool> mapShown = () => map.transform.position.z == 0 && map.mapScrollView.userInteractionEnabled;
		ControlDialogBattle battle = Scene.Loaded<ControlDialogBattle>("battle");
		BattleJobsTests.Ride(battle, "Body");
		BackToTheRivals(tournament, battle);
		tournament.GetComponentInChildren<ControlDialogTournamentView>().SendMessage("OnBack");
		Assert.True(Frames.RunUntil(mapShown));
		// Index 2 is the second castle on the map, and it is still disabled after the fourth
		// rival's win.
		Assert.Equal(UIButton.CONTROL_STATE.DISABLED, map.GetCastles()[2].castleButton.controlState);

		map.SendMessage("OnTournamentSelected", map.GetCastles()[1].castleButton);
		Assert.True(Frames.RunUntil(() => tournament.transform.position.z == 0 && tournament.GetComponentInChildren<ControlDialogTournamentView>() != null));
		// OnRivalSelected4 starts the last rival's battle, whose win unlocks the next castle once
		// the prize is closed.
		tournament.GetComponentInChildren<ControlDialogTournamentView>().SendMessage("OnRivalSelected4");
		BattleJobsTests.Ride(Scene.Loaded<ControlDialogBattle>("battle"), "Body");
		Opened<ControlDialogPrizeCampaign>().SendMessage("OnDialogPrizeClosing");
		Assert.True(Frames.RunUntil(mapShown));
		Assert.Equal(UIButton.CONTROL_STATE.NORMAL, map.GetCastles()[2].castleButton.controlState);

		// The map's hero, its first piece, stands at the first castle until the reward is closed.
		Transform hero = map.mapScrollView.contents.transform.GetChild(0);
		// Saves the hero's x before the reward is closed; closing it moves the hero to a larger x.
		float first = hero.localPosition.x;
		Opened<ControlDialogPrizeTournament>().SendMessage("OnDialogPrizeClosing");
		Assert.True(Frames.RunUntil(() => hero.localPosition.x > first));
	}

	[Fact]
	public void CampaignMapShowsThePlayersTournamentStarsAndCapturedCastles()
	{
		Model.Player settings = CD.player.personalSettings;
		CD.player.campaign.level = 2;
		settings.SetTournament(3);
		settings.SetIntroPlayed();
		TutorialManager.SetBattleTutorialShown();
		// Gives every rival of tournament 2 three stars, so its castle shows Stars3.
		for (int i = 0; i < Tournament.GetTournament(2).GetRivals().Length; i++)
			settings.SetBattleStars(2, i, 3);
		CaptureStatusHelper.Instance.SetCaptureStatus(33, false);
		CD.OnPve();
		Scene.Loaded<ControlDialogMap>("root");
		ControlDialogMapView map = Scene.Loaded<ControlDialogMapView>("mapView");
		// Waits until castle 40 has been built before the castles are read.
		Assert.True(Frames.RunUntil(() => map.GetCastles()[40] != null));
		Assert.Equal(3, map.GetTournamentIndex());
		Assert.Equal("Stars3", map.GetCastles()[2].starsIndicator.StateName);
		Assert.Equal("Stars0", map.GetCastles()[3].starsIndicator.StateName);
		// Capture status 33 is set to false, so castle 33 carries no captured marker while castle
		// 34 does.
		Assert.Null(map.GetCastles()[33].transform.Find("castleCapturedPrefab(Clone)"));
		Assert.NotNull(map.GetCastles()[34].transform.Find("castleCapturedPrefab(Clone)"));
	}
}
