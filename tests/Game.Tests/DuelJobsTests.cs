using Model;
using UnityEngine;
using Xunit;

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
		ControlDialogBattleServerGame prefab = Scene.Prefab<ControlDialogBattleServerGame>();
		prefab.roundPrefab = Scene.Prefab<ControlDialogRoundServerGame>();
		prefab.roundPrefab.fightersPrefab = Scene.Prefab<ControlDialogFightersServerGame>();
		BattleArt(prefab);
		HeadArt();

		Assert.True(CD.serverGame.OnPvpBattle(true, tournament));
		Assert.True(Frames.RunUntil(() => Application.loadedLevelName == "battleServer"));
		ControlDialogBattleServerGame battle = Scene.Dialog<ControlDialogBattleServerGame>();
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
}
