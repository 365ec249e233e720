using System;
using System.Linq;
using Model;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Duels on the match server's stand-in, started by the fight buttons of the pvp screen, in the
/// logged-in fixture of the server jobs.
/// </summary>
public partial class ServerJobsTests
{
	/// <summary>
	/// The pvp screen, opened from the menu (its intro skipped), once its statistics have turned the
	/// fight buttons on.
	/// </summary>
	static ControlDialogServerStatisticsView PvpScreen()
	{
		Find<ControlDialogMenuLine>().SendMessage("OnPvp");
		IntroPvpCameraAnimation intro = Scene.Loaded<IntroPvpCameraAnimation>("introPvp");
		intro.SendMessage("OnIntroSkip", intro);
		return FightButtonsOn();
	}

	static ControlDialogServerStatisticsView FightButtonsOn()
	{
		ControlDialogServerStatisticsView view = null;
		Assert.True(Frames.RunUntil(() => (view = Find<ControlDialogServerStatisticsView>()) != null && view.statistics.CanFight()));
		return view;
	}

	/// <summary>
	/// A synchronous duel against the server's bot, started by the screen's fight button, ridden to
	/// its end, and the prize screen of the server's reply.
	/// </summary>
	static ControlDialogPrizeGameServer Duel(ControlDialogServerStatisticsView screen)
	{
		screen.SendMessage("OnSyncFight");
		ControlDialogBattleServerGame battle = Scene.Loaded<ControlDialogBattleServerGame>("battleServer");
		BattleJobsTests.Ride(battle, "Body");

		Assert.True(battle.GetResults().IsLeftKnightWin());
		Assert.True(Frames.RunUntil(() => Find<ControlDialogPrizeGameServer>()?.caption.Text == Locale.T("prize__victory")));
		return Find<ControlDialogPrizeGameServer>();
	}

	[Fact]
	public void ADuelAgainstTheServersBotIsWonAndPaidAndClosingItsPrizeDeclinesTheRematch()
	{
		int gold = CD.player.gold;
		Statistics.Instance.maxPVPRating = 5000;

		ControlDialogPrizeGameServer prize = Duel(PvpScreen());

		Assert.Equal(Match.Instance.RematchState, Match.Instance.state);
		Assert.True(CD.player.gold > gold);
		Assert.Equal(5000, Statistics.Instance.maxPVPRating);
		Assert.Equal(1, CD.player.staminaPvp.used);

		prize.SendMessage("OnDialogPrizeClosing");

		Assert.True(Match.Instance.IsDisconected);
		Assert.True(Frames.RunUntil(() => Find<ControlDialogPrizeGameServer>() == null));
	}

	[Fact]
	public void TheOpponentLeavingDuringTheRematchOfferClosesTheWait()
	{
		ControlDialogPrizeGameServer prize = Duel(PvpScreen());

		prize.SendMessage("OnRematch");
		Assert.NotNull(Shown("pvp_waiting_for_opponent"));

		Assert.True(Frames.RunUntil(() => Shown("pvp_waiting_for_opponent") == null));
		Assert.True(Match.Instance.IsDisconected);
		Assert.Equal(Locale.T("opponent_has_left_the_game", "Bot"), prize.rematchLabel.Text);
	}

	/// <summary>
	/// The daily tournament's screen opens from the campaign map's events menu; a duel of it
	/// finished after the tournament's end brings its reward once the prize and the daily prize close.
	/// </summary>
	[Fact]
	public void TheDailyTournamentsEndShowsItsRewardAfterTheDuel()
	{
		Lobby.Tournament daily = CD.player.league.dailyTournament;
		server.dailyEnd = DateTime.Now;
		Find<ControlDialogMenuLine>().SendMessage("OnPve");
		Scene.Loaded<ControlDialogMapView>("mapView").GetComponentInChildren<ControlDialogEvents>().SendMessage("OnEvent");
		ControlDialogPrizeGameServer prize = Duel(FightButtonsOn());

		prize.SendMessage("OnDialogPrizeClosing");
		Find<DialogDailyPrize>().SendMessage("OnDialogOk");

		DialogMessageBox reward = Object.FindObjectsOfType(typeof(DialogMessageBox)).Cast<DialogMessageBox>().Single(box => box.label.Text == Locale.T("daily_tournament_end", daily.description.name));
		Assert.Equal(daily.description.prizes[0].gold, reward.GetComponentInChildren<Price>().price.gold);
		reward.SendMessage("OnDialogOk");
		Assert.True(Frames.RunUntil(() => Find<ControlDialogBattleServerGame>() == null));
	}
}
