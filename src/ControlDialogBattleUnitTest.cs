/*
 * Drives ControlDialogBattle with generated knights for repeated test battles. Start picks the
 * level and careers, builds a weatherless "normal" background and calls Init. The left knight gets
 * very high armor durability and block plus seven abilities. The right knight takes boss, gnome,
 * giant and future-rival flags from public fields. When a battle ends, the round dialog is closed
 * and Start runs again, so battles repeat and BattleFinished is not reached.
 */
using System.Collections.Generic;
using Model;
using UnityEngine;

public class ControlDialogBattleUnitTest : ControlDialogBattle
{
	/// <summary>
	/// Enum names become career strings through ToString, so renaming a value changes the career
	/// passed to Model.Knight.
	/// </summary>
	public enum Carreers
	{
		random = 0,
		normal = 1,
		paropank = 2,
		alchemist = 3,
		warlock = 4,
		vampire = 5
	}

	public Carreers LeftCareer;
	public Carreers RightCareer;
	public bool isFutureRival;
	public bool isGnomeRival;
	public bool isGiantRival;
	public bool isBossRival;
	public bool randomLevel;

	protected string leftKnightCareer = "normal";
	protected string rightKnightCareer = "normal";

	public int lvl = 1;

	public void InitKnightsCareers()
	{
		leftKnightCareer = GetKnightCareer(LeftCareer.ToString());
		rightKnightCareer = GetKnightCareer(RightCareer.ToString());
	}

	public string GetKnightCareer(string careerName)
	{
		if (careerName == "random")
		{
			// The int overload of Random.Range excludes its maximum, so the indices run 0 to 4
			// across all five careers.
			string[] careers = new string[5] { "normal", "paropank", "alchemist", "warlock", "vampire" };
			careerName = careers[Random.Range(0, careers.Length)];
		}
		return careerName;
	}

	public override void Start()
	{
		// The level is chosen before Init builds knights from lvl. Each restart also reruns
		// base.Start, logging the Battle screen again.
		GenetateLevel();
		base.Start();
		Weather weather = new Weather();
		weather.weatherType = Weather.WeatherType.None;
		weather.strength = Weather.Strength.HARD;
		weather.direction = Weather.Direction.RIGHT;
		Background background = new Background("normal", weather);
		InitKnightsCareers();
		Init(GenerateLeftKnight(), GenereteRightKnight(), background, 1, 0);
	}

	public virtual Model.Knight GenerateLeftKnight()
	{
		Model.Knight knight = new Model.Knight(leftKnightCareer, lvl);
		// Armor entries are set by direct index: index 5 gets a fixed attack of 10, and the other
		// slots get very large durability and block.
		knight.armors[5].attackMax = 10;
		knight.armors[5].attackMin = 10;
		knight.armors[3].durability = 10000000;
		knight.armors[2].durability = 10000000;
		knight.armors[0].durability = 10000000;
		knight.armors[4].durability = 10000000;
		knight.armors[1].durability = 10000000;
		knight.armors[1].armorSet = Model.Armor.ArmorSet.Wind;
		knight.armors[6].armorSet = Model.Armor.ArmorSet.Wind;
		knight.armors[3].armorSet = Model.Armor.ArmorSet.Snow;
		knight.armors[2].armorSet = Model.Armor.ArmorSet.Snow;
		knight.armors[3].block = 10000;
		knight.armors[2].block = 10000;
		knight.armors[0].block = 10000;
		knight.armors[4].block = 10000;
		knight.armors[1].block = 10000;
		List<Abilities.Ability> list = new List<Abilities.Ability>();
		list.Add(new Abilities.Ability("LongLance", 1, 0));
		list.Add(new Abilities.Ability("MagicShield", 1, 1));
		list.Add(new Abilities.Ability("ArmorBreaking", 1, 2));
		list.Add(new Abilities.Ability("Disarm", 1, 3));
		list.Add(new Abilities.Ability("ExplodeLance", 1, 4));
		list.Add(new Abilities.Ability("LargeShield", 1, 5));
		list.Add(new Abilities.Ability("HeavyShield", 1, 6));
		knight.SetAbilities(new Abilities(knight.career.name, list));
		// Replaces CD.player.sync with fresh data whose opponent allows seven abilities, matching
		// the seven added above. Any sync data already held is overwritten.
		Opponent opponent = new Opponent();
		opponent.maxAbilities = 7;
		CD.player.sync = new PlayerProfile.RecievedData();
		CD.player.sync.knight = opponent;
		return knight;
	}

	public void GenetateLevel()
	{
		if (randomLevel)
		{
			// Integer Random.Range excludes 20, so levels run 1 to 19.
			lvl = Random.Range(1, 20);
		}
	}

	public virtual Model.Knight GenereteRightKnight()
	{
		Model.Knight knight = new Model.Knight(rightKnightCareer, lvl, isFutureRival);
		List<Abilities.Ability> list = new List<Abilities.Ability>();
		list.Add(new Abilities.Ability("ExplodeLance", 1, 4));
		list.Add(new Abilities.Ability("HeavyShield", 1, 2));
		list.Add(new Abilities.Ability("Steal", 1, 2));
		list.Add(new Abilities.Ability("Gallop", 1, 2));
		knight.SetAbilities(new Abilities(knight.career.name, list));
		knight.boss = isBossRival;
		knight.gnome = isGnomeRival;
		knight.giant = isGiantRival;
		knight.face = GetFace(rightKnightCareer);
		return knight;
	}

	/// <summary>
	/// The face follows the career string, and unknown careers fall back to knight_face.
	/// </summary>
	protected KnightHead.FaceType GetFace(string career)
	{
		if (career == "normal")
		{
			return KnightHead.FaceType.knight_face;
		}
		if (career == "paropank")
		{
			return KnightHead.FaceType.mechanic_face;
		}
		if (career == "alchemist")
		{
			return KnightHead.FaceType.alchemist_face;
		}
		if (career == "warlock")
		{
			return KnightHead.FaceType.warlock_face;
		}
		if (career == "vampire")
		{
			return KnightHead.FaceType.vampire_face;
		}
		return KnightHead.FaceType.knight_face;
	}

	public override void OnRoundFinished()
	{
		Debug.Log("OnRoundFinished");
		leftKnightBattleCopy.OnEndRound();
		rightKnightBattleCopy.OnEndRound();
		leftKnight = leftKnightBattleCopy;
		rightKnight = rightKnightBattleCopy;
		RoundCalculator leftRoundCalculator = roundDialog.Fighters.GetLeftRoundCalculator();
		leftRoundCalculator.healthBottlesUsed = roundDialog.GetHealthBottlesUsed();
		results.SetRoundResults(leftRoundCalculator, roundDialog.Fighters.GetRightRoundCalculator());
		if (results.IsBattleFinished())
		{
			// At battle end the round is closed and Start restarts instead of BattleFinished
			// running, so statistics, ability sync and quest objectives are skipped.
			CloseRoundDialog();
			Start();
		}
		else
		{
			NewRound();
		}
	}

	public override void OnMainMenu()
	{
		// Main menu also starts a fresh battle here rather than leaving the dialog.
		CloseRoundDialog();
		Start();
	}
}
