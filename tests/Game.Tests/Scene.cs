using System;
using System.Collections.Generic;
using System.IO;
using Model;
using UnityEngine;

/// <summary>
/// A fresh start of the program for each test: the engine stand-in reset, player prefs in a new
/// file, the first scene built.
/// </summary>
public static class Scene
{
	static long memberNo;
	static readonly List<string> loaded = new List<string>();

	static Scene()
	{
		Engine.levelLoaded += loaded.Add;
	}

	public static GameObject Start()
	{
		Engine.Reset();
		Engine.playerPrefsPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid() + ".txt");
		UnityEngine.Random.seed = 1;
		loaded.Clear();
		Time.captureFramerate = 20;
		GameObject cd = Player.FirstScene.Create();
		// The armour pieces' template model, kept by KnightMesh, was an object of the engine reset above.
		KnightMesh.ResetModel();
		Frames.Run(1);
		return cd;
	}

	/// <summary>
	/// The profile the login would bring, and the login's waiting screen gone: a knight of the
	/// player's class at this level in its default armour.
	/// </summary>
	public static PlayerProfile Profile(int level, params string[] abilities)
	{
		Model.Knight knight = new Model.Knight("normal_player", level);
		CD.core.memberNo = ++memberNo;
		PlayerProfile player = new PlayerProfile();
		player.experience.level = level;
		player.sync.league = new PlayerProfile.League();
		player.sync.friends = new PlayerProfile.Friends();
		player.sync.campaign = new CampaignInfo { stars = new List<string>() };
		player.sync.knight = new Opponent { career = "normal_player", level = level, hp = (int)knight.GetHitPoints(), maxAbilities = abilities.Length, armors = new List<Model.Armor>(knight.armors) };
		for (int i = 0; i < abilities.Length; i++)
			player.sync.knight.abilities.Add(new Abilities.Ability(abilities[i], 1, i));
		player.staminaPve = new Stamina { endurance = 10 };
		player.staminaPvp = new Stamina();
		CD.OnUpdatePlayer(player);
		foreach (ControlDialogAsync waiting in UnityEngine.Object.FindObjectsOfType(typeof(ControlDialogAsync)))
			waiting.CloseDialog();
		Frames.Run(1);
		return CD.player;
	}

	public static T Dialog<T>() where T : Component
	{
		return ((GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/" + typeof(T).Name))).GetComponent<T>();
	}

	/// <summary>
	/// Once that whole-screen level has loaded, the root dialog that the start built for it.
	/// </summary>
	public static T Loaded<T>(string name) where T : ControlDialog
	{
		Xunit.Assert.True(Frames.RunUntil(() => loaded.Remove(name)));
		return (T)UnityEngine.Object.FindObjectsOfType(typeof(T))[^1];
	}
}
