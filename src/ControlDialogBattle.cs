/*
 * Runs a player-versus-AI joust as a series of rounds until the results say the battle is over.
 * Init wraps both model knights, creates the weather effect and opens the first round dialog. Each
 * round plays on clones of the knights, and OnRoundFinished makes those clones the current
 * knights, records the round, and then either starts the next round or finishes the battle. On
 * finish, statistics and quest objectives are updated and an OnBattleFinished event is raised.
 */
using System.Collections.Generic;
using Model;
using UnityEngine;

public class ControlDialogBattle : ControlDialog
{
	public ControlDialogRound roundPrefab;
	public AudioClip musFight;
	public AudioClip musFightStd;

	public QuestObjectivesChecker objectivesChecker
	{
		get
		{
			return questObjectivesChecker;
		}
	}

	public List<QuestObjective> objectives
	{
		get
		{
			return questObjectivesChecker.objectives;
		}
	}

	/// <summary>
	/// Current round dialog. It is null between CloseRoundDialog and the next ShowRoundDialog.
	/// </summary>
	protected ControlDialogRound roundDialog;

	protected int leftScores;
	protected int rightScores;

	protected BattleKnight leftKnight;
	protected BattleKnight rightKnight;
	/// <summary>
	/// Per-round clones handed to the round dialog. The originals keep the state from before the
	/// round, which OnRevert relies on.
	/// </summary>
	protected BattleKnight leftKnightBattleCopy;
	protected BattleKnight rightKnightBattleCopy;

	protected BattleResults results;

	protected int battleIndex;
	protected string career;
	protected WeatherEffect weatherEffect;

	protected QuestObjectivesChecker questObjectivesChecker = new QuestObjectivesChecker();

	public override void Start()
	{
		base.Start();
		Analytics.Instance.google.LogScreen("Battle");
	}

	public virtual void Init(Model.Knight leftKnight, Model.Knight rightKnight, Background background, int tournamentLevel = 0, int battleIndex = 0)
	{
		this.battleIndex = battleIndex;
		results = new BattleResults(tournamentLevel);
		this.leftKnight = new BattleKnight(leftKnight);
		this.rightKnight = new BattleKnight(rightKnight);
		career = background.career;
		// The weather must exist before ShowRoundDialog, because both strategies are built from
		// weatherEffect.Weather.
		CreateWeather(background.weather);
		ShowRoundDialog();
	}

	public void CreateWeather(Weather weather)
	{
		// Only one weather effect lives under the dialog. An earlier one is destroyed at once, so
		// a repeated call replaces it.
		if (weatherEffect != null)
		{
			Object.DestroyImmediate(weatherEffect.gameObject);
			weatherEffect = null;
		}
		// The prefab name comes from the enum name, so each WeatherType value needs a matching
		// prefab under Prefabs/Weather.
		GameObject original = (GameObject)Resources.Load("Prefabs/Weather/WeatherEffect" + weather.weatherType.ToString());
		GameObject weatherObject = (GameObject)Object.Instantiate(original);
		weatherEffect = weatherObject.GetComponent<WeatherEffect>();
		Utils.SetParent(weatherObject.transform, transform);
		weatherEffect.Init(weather);
	}

	protected void MusicPlay()
	{
		AudioClip clip;
		// Boss opponents get musFight and all others musFightStd, with looping playback requested.
		if (rightKnight.knight.boss)
		{
			clip = musFight;
		}
		else
		{
			clip = musFightStd;
		}
		Music.Instance.Play(clip, true);
	}

	protected void CloseRoundDialog()
	{
		// The null check and reset make repeated calls harmless when no round dialog is open.
		if (roundDialog != null)
		{
			roundDialog.CloseDialog();
			roundDialog = null;
		}
	}

	public virtual void OnRoundFinished()
	{
		// Order matters: the clones end the round first and then replace the knights, so the next
		// round clones the updated state.
		leftKnightBattleCopy.OnEndRound();
		rightKnightBattleCopy.OnEndRound();
		leftKnight = leftKnightBattleCopy;
		rightKnight = rightKnightBattleCopy;
		RoundCalculator leftRoundCalculator = roundDialog.Fighters.GetLeftRoundCalculator();
		// Health bottle usage comes from the dialog, not the calculator, so it is copied into the
		// left calculator before the results are stored.
		leftRoundCalculator.healthBottlesUsed = roundDialog.GetHealthBottlesUsed();
		results.SetRoundResults(leftRoundCalculator, roundDialog.Fighters.GetRightRoundCalculator());
		if (results.IsBattleFinished())
		{
			BattleFinished();
		}
		else
		{
			NewRound();
		}
	}

	protected virtual void UpdateQuestObjectives()
	{
		if (rightKnight.stealSuccess)
		{
			questObjectivesChecker.updateObjective(QuestObjectives.SuccessStealCount, 1);
		}
		if (results.IsLeftKnightWin())
		{
			questObjectivesChecker.updateObjective(QuestObjectives.BattleWinAnyCount, 1);
			if (results.GetLeftDamageGot() == 0)
			{
				questObjectivesChecker.updateObjective(QuestObjectives.BattleWithNoDamageCount, 1);
			}
			// Worked case: with 200 hit points, 181 damage taken passes this test and 180 does
			// not.
			if ((float)results.GetLeftDamageGot() > (float)leftKnight.GetHitPoints() * 0.9f)
			{
				questObjectivesChecker.updateObjective(QuestObjectives.BattleWinWithHpPercentRemaining, 1);
			}
		}
		Model.Armor.Type[] armorParts = Model.Armor.armorParts;
		// Only the first six entries of armorParts are checked, for both knights.
		int partsCount = 6;
		int rightRemovedCount = 0;
		bool helmBroken = false;
		bool shieldBroken = false;
		for (int i = 0; i < partsCount; i++)
		{
			Model.Armor.Type type = armorParts[i];
			if (rightKnight.isArmorRemoved(type))
			{
				rightRemovedCount++;
				switch (type)
				{
				case Model.Armor.Type.Helm:
					if (!helmBroken)
					{
						helmBroken = true;
					}
					break;
				case Model.Armor.Type.Shield:
					if (!shieldBroken)
					{
						shieldBroken = true;
					}
					break;
				}
			}
		}
		int leftRemovedCount = 0;
		for (int j = 0; j < partsCount; j++)
		{
			Model.Armor.Type leftType = armorParts[j];
			if (leftKnight.isArmorRemoved(leftType))
			{
				leftRemovedCount++;
			}
		}
		if (results.GetRoundsCount() == 1 && results.IsLeftKnightWin())
		{
			questObjectivesChecker.updateObjective(QuestObjectives.BattleWinWithNRounds, 1);
		}
		// Counted for any outcome once the battle has lasted five or more rounds.
		if (results.GetRoundsCount() >= 5)
		{
			questObjectivesChecker.updateObjective(QuestObjectives.BattlePVPWithNPlusRounds, 1);
		}
		if (helmBroken)
		{
			questObjectivesChecker.updateObjective(QuestObjectives.BreakHelmCount, 1);
		}
		if (shieldBroken)
		{
			questObjectivesChecker.updateObjective(QuestObjectives.BreakShieldCount, 1);
		}
		if (rightRemovedCount > 0 && rightRemovedCount <= partsCount)
		{
			questObjectivesChecker.updateObjective(QuestObjectives.BreakAnyArmorCount, rightRemovedCount);
		}
		// The shield is still on and exactly four of the six checked parts are removed.
		if (!shieldBroken && rightRemovedCount == 4)
		{
			questObjectivesChecker.updateObjective(QuestObjectives.BreakOpponentArmorExceptShield, 1);
		}
		if (rightRemovedCount >= 5)
		{
			questObjectivesChecker.updateObjective(QuestObjectives.BreakOpponentArmor, 1);
		}
		int roundsWithoutDamage = 0;
		// Tracks a streak of consecutive rounds in which the right knight dealt no damage. A
		// damaging round resets the streak, and the objective counts once, at the third zero in a
		// row. Example: damage 0, 4, 0, 0, 0 counts on the fifth round.
		foreach (RoundCalculator rightRound in results.GetRightRounds())
		{
			if (rightRound.GetDamageMade() == 0)
			{
				roundsWithoutDamage++;
			}
			else
			{
				roundsWithoutDamage = 0;
			}
			if (roundsWithoutDamage == 3)
			{
				questObjectivesChecker.updateObjective(QuestObjectives.NRoundsWIthNoDamage, 1);
				break;
			}
		}
		// The player lost five or more parts yet still won.
		if (leftRemovedCount >= 5 && results.IsLeftKnightWin())
		{
			questObjectivesChecker.updateObjective(QuestObjectives.LooseAllArmorWin, 1);
		}
	}

	protected virtual void BattleFinished()
	{
		Statistics.Instance.CountBattle(results, rightKnight);
		if (results.IsLeftKnightWin())
		{
			CD.player.SyncAbilities(leftKnight.GetAbilities());
		}
		// The flag is set on a still-open round dialog. Quest objectives are updated before the
		// event, so OnBattleFinished listeners read current counts.
		if (roundDialog != null)
		{
			roundDialog.battleFinished = true;
		}
		UpdateQuestObjectives();
		RaiseEvent(this, "OnBattleFinished");
	}

	protected void NewRound()
	{
		// Weather acts on the current knights before they are cloned for the next round.
		weatherEffect.WeatherInfluence(leftKnight, rightKnight);
		CloseRoundDialog();
		ShowRoundDialog();
	}

	protected virtual void ShowRoundDialog()
	{
		MusicPlay();
		roundDialog = (ControlDialogRound)roundPrefab.CreateInstance(base.gameObject);
		// Clones are taken after the dialog is created and passed to InitPVE. Its last argument is
		// true only for the first round.
		leftKnightBattleCopy = leftKnight.Clone();
		rightKnightBattleCopy = rightKnight.Clone();
		StrategyKnight strategyLeft = CreateLeftStrategy();
		StrategyKnight strategyRight = CreateRightStrategy();
		roundDialog.InitPVE(leftKnightBattleCopy, rightKnightBattleCopy, strategyLeft, strategyRight, leftScores, rightScores, career, results.GetRoundsCount() == 0);
	}

	protected virtual StrategyKnight CreateLeftStrategy()
	{
		return new StrategyKnightPlayerTarget(weatherEffect.Weather);
	}

	protected virtual StrategyKnight CreateRightStrategy()
	{
		return new StrategyKnightAI(weatherEffect.Weather);
	}

	public virtual void OnMainMenu()
	{
		CloseDialog();
		CD.OnPveTournament();
	}

	public virtual void OnReturnToMap()
	{
		RaiseEvent(this, "OnBack");
	}

	public void OnRestart()
	{
		RaiseEvent(this, "OnRestart");
	}

	public virtual void OnRevert()
	{
		// The knights keep their pre-round state but take the ability sets from the round clones.
		// A new round then starts during a camera fade.
		leftKnight.SetAbilities(leftKnightBattleCopy.GetAbilities());
		rightKnight.SetAbilities(rightKnightBattleCopy.GetAbilities());
		CameraFade.Instance.FadeOutIn(delegate
		{
			NewRound();
		});
	}

	public BattleResults GetResults()
	{
		return results;
	}

	public BattleKnight GetLeftKnight()
	{
		return leftKnight;
	}

	public BattleKnight GetRightKnight()
	{
		return rightKnight;
	}
}
