using System;
using System.Linq;
using Model;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Duels on the match server's stand-in, through Match and its states as the pvp screen starts
/// them, in the logged-in fixture of the server jobs.
/// </summary>
public partial class ServerJobsTests
{
	/// <summary>
	/// A synchronous duel against the server's bot in a tournament, ridden to its end, and the prize
	/// screen of the server's reply.
	/// </summary>
	ControlDialogPrizeGameServer Duel(Lobby.Tournament tournament)
	{
		Assert.True(CD.serverGame.OnPvpBattle(true, tournament));
		ControlDialogBattleServerGame battle = Scene.Loaded<ControlDialogBattleServerGame>("battleServer");
		BattleJobsTests.Ride(battle, "Body");

		Assert.True(battle.GetResults().IsLeftKnightWin());
		Assert.True(Frames.RunUntil(() => Find<ControlDialogPrizeGameServer>()?.caption.Text == Locale.T("prize__victory")));
		return Find<ControlDialogPrizeGameServer>();
	}

	[Fact]
	public void ADuelAgainstTheServersBotIsWonAndPaid()
	{
		int gold = CD.player.gold;

		Duel(CD.player.league.tournament);

		Assert.Equal(Match.Instance.RematchState, Match.Instance.state);
		Assert.True(CD.player.gold > gold);
		Assert.Equal(1, CD.player.staminaPvp.used);
	}

	[Fact]
	public void ClosingTheDuelsPrizeDeclinesTheRematch()
	{
		ControlDialogPrizeGameServer prize = Duel(CD.player.league.tournament);

		prize.SendMessage("OnDialogPrizeClosing");

		Assert.True(Match.Instance.IsDisconected);
		Assert.True(Frames.RunUntil(() => Find<ControlDialogPrizeGameServer>() == null));
	}

	[Fact]
	public void TheOpponentLeavingDuringTheRematchOfferClosesTheWait()
	{
		ControlDialogPrizeGameServer prize = Duel(CD.player.league.tournament);

		prize.SendMessage("OnRematch");
		Assert.NotNull(Shown("pvp_waiting_for_opponent"));

		Assert.True(Frames.RunUntil(() => Shown("pvp_waiting_for_opponent") == null));
		Assert.True(Match.Instance.IsDisconected);
		Assert.Equal(Locale.T("opponent_has_left_the_game", "Bot"), prize.rematchLabel.Text);
	}

	[Fact]
	public void TheDailyTournamentsEndShowsItsRewardAfterTheDuel()
	{
		Lobby.Tournament daily = CD.player.league.dailyTournament;
		server.dailyEnd = DateTime.Now;
		ControlDialogPrizeGameServer prize = Duel(daily);

		prize.SendMessage("OnDialogPrizeClosing");
		Find<DialogDailyPrize>().OnDialogOk();

		DialogMessageBox reward = Object.FindObjectsOfType(typeof(DialogMessageBox)).Cast<DialogMessageBox>().Single(box => box.label.Text == Locale.T("daily_tournament_end", daily.description.name));
		Assert.Equal(daily.description.prizes[0].gold, reward.GetComponentInChildren<Price>().price.gold);
		reward.OnDialogOk();
		Assert.True(Frames.RunUntil(() => Find<ControlDialogBattleServerGame>() == null));
	}
}
