using System.Linq;
using Model;
using UnityEngine;
using Xunit;

/// <summary>
/// Battles against the AI as the campaign runs them: the riders ride through the frame loop, and
/// where their lances meet the test plays the physics engine's part by reporting the contact.
/// </summary>
public class BattleJobsTests
{
	readonly GameObject cd = Scene.Start();

	/// <summary>
	/// The battle level's root dialog, as the level would hold it, once a dialog asked for that
	/// level.
	/// </summary>
	static T LoadLevel<T>() where T : ControlDialogBattle
	{
		Scene.BattleArt(Scene.Prefab<T>());
		Frames.Run(1);
		return Scene.Dialog<T>();
	}

	/// <summary>
	/// Rides the rounds: where the riders meet, the left lance strikes the rival's given part,
	/// until the battle is over.
	/// </summary>
	internal static void Ride(ControlDialogBattle battle, string part)
	{
		while (!battle.GetResults().IsBattleFinished())
		{
			int rounds = battle.GetResults().GetRoundsCount();
			ControlDialogFighters fighters = battle.GetComponentInChildren<ControlDialogFighters>();
			Assert.True(Frames.RunUntil(() => fighters.GetDistanceBettwenKnights() < 150));
			Armor armor = fighters.GetRightKnight().GetComponentsInChildren<Armor>().First(a => a.name == part);
			armor.OnTriggerEnter(fighters.GetLeftKnight().GetComponentInChildren<Weapon>().collider);
			Assert.True(Frames.RunUntil(() => battle.GetResults().GetRoundsCount() > rounds));
		}
	}

	[Fact]
	public void CampaignBattleIsWonAndItsStarsAreKept()
	{
		PlayerProfile player = Scene.Profile(5);
		ControlDialogTournament tournament = Scene.Dialog<ControlDialogTournament>();
		tournament.transform.parent = cd.transform;
		tournament.tournamentViewPrefab.eventName = "OnRivalSelected";
		tournament.Init(Tournament.GetTournament(3), new Abilities.Ability("", 0), new Title { name = "" });
		tournament.GetComponentInChildren<ControlDialogTournamentView>().SendMessage("OnRivalSelected0");
		ControlDialogBattle battle = LoadLevel<ControlDialogBattle>();
		Ride(battle, "Body");
		BattleResults results = battle.GetResults();
		Assert.True(results.IsLeftKnightWin());
		Assert.True(results.GetRoundsCount() > 1);
		Assert.Equal(0, player.personalSettings.GetBattleWin(3));
		Assert.Equal(results.GetStars(), player.personalSettings.GetBattleStars(3, 0));
	}
}
