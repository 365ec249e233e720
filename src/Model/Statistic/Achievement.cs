/*
 * Defines the base of the achievement system and registers the achievements in two static lists,
 * one for career play and one for survival play. The static constructor builds 27 career and 10
 * survival achievements and loads each one's saved progress from the player's statistic settings,
 * so the player data must exist before the Achievement type is first used. After each battle,
 * Calculate feeds the results to every achievement in the matching list, saves each one and
 * returns those that reached their goal with this battle. Each achievement's save key and
 * localisation keys are built from the name returned by GetIdName.
 */
using System;
using System.Collections.Generic;
using Model.Statistic;
using UnityEngine;

namespace Model.Statistic
{
	// Base class for all achievements.
	public abstract class Achievement
	{
		public const bool isEnabled = false;
		public const string kIdPrefix = "com.Dalvetra.DalroLia.";

		public static Achievements achievements = new Achievements();
		public static Achievements survivalAchievements = new Achievements();
		
		/// <summary>
		/// Set by SetAchivements; Calculate uses a local variable of the same name, not this field.
		/// </summary>
		public static Achievements currentAchievements;

		// Achievement class have to define these methods to return its true state.
		abstract public void Save();
		abstract public void Load();
		
		abstract public void ReportGameCenter();
		abstract public void ReportKiip();
		abstract public void ReportFinishedGameCenter();
		
		abstract public bool IsAchieved();
		
		// Completed achievement by developer console.
		abstract public void CompleteAchevement();
		
		abstract public string GetIdName();
		protected string kiipId = string.Empty;
		
		public class Achievements : List<Achievement>
		{
		}
		
		/// <summary>
		/// Runs once, the first time the Achievement type is used, so each Load reads whatever the
		/// player's settings hold at that moment.
		/// </summary>
		static Achievement()
		{
			Achievement.achievements.Add(new Model.Statistic.CareerTournament("Normal", 5).SetKiipId("KIIP_ACHIEVEMENT_ID_01"));
			Achievement.achievements.Add(new Model.Statistic.CareerTournament("Normal", 10).SetKiipId("KIIP_ACHIEVEMENT_ID_02"));
			Achievement.achievements.Add(new Model.Statistic.CareerTournament("Normal", 15).SetKiipId("KIIP_ACHIEVEMENT_ID_03"));
			Achievement.achievements.Add(new Model.Statistic.CareerTournament("Normal", 20).SetKiipId("KIIP_ACHIEVEMENT_ID_04"));
			
			Achievement.achievements.Add(new Model.Statistic.Accuracy(50).SetKiipId("KIIP_ACHIEVEMENT_ID_05"));
			Achievement.achievements.Add(new Model.Statistic.Accuracy(100).SetKiipId("KIIP_ACHIEVEMENT_ID_06"));
			Achievement.achievements.Add(new Model.Statistic.Accuracy(500).SetKiipId("KIIP_ACHIEVEMENT_ID_07"));
			
			Achievement.achievements.Add(new Model.Statistic.DamageDealt(100).SetKiipId("KIIP_ACHIEVEMENT_ID_08"));
			Achievement.achievements.Add(new Model.Statistic.DamageDealt(1000).SetKiipId("KIIP_ACHIEVEMENT_ID_09"));
			Achievement.achievements.Add(new Model.Statistic.DamageDealt(15000).SetKiipId("KIIP_ACHIEVEMENT_ID_10"));
			
			Achievement.achievements.Add(new Model.Statistic.GotHitsIn(Armor.Type.Helm, 25).SetKiipId("KIIP_ACHIEVEMENT_ID_11"));
			Achievement.achievements.Add(new Model.Statistic.GotHitsIn(Armor.Type.Helm, 50).SetKiipId("KIIP_ACHIEVEMENT_ID_12"));
			Achievement.achievements.Add(new Model.Statistic.GotHitsIn(Armor.Type.Helm, 100).SetKiipId("KIIP_ACHIEVEMENT_ID_13"));
									
			Achievement.achievements.Add(new Model.Statistic.MoneyEarned(1000).SetKiipId("KIIP_ACHIEVEMENT_ID_14"));
			Achievement.achievements.Add(new Model.Statistic.MoneyEarned(10000).SetKiipId("KIIP_ACHIEVEMENT_ID_15"));
			Achievement.achievements.Add(new Model.Statistic.MoneyEarned(200000).SetKiipId("KIIP_ACHIEVEMENT_ID_16"));
			
			Achievement.achievements.Add(new Model.Statistic.MoneyGotForABattle(50).SetKiipId("KIIP_ACHIEVEMENT_ID_17"));
			Achievement.achievements.Add(new Model.Statistic.MoneyGotForABattle(500).SetKiipId("KIIP_ACHIEVEMENT_ID_18"));
			Achievement.achievements.Add(new Model.Statistic.MoneyGotForABattle(5000).SetKiipId("KIIP_ACHIEVEMENT_ID_19"));
		
			Achievement.achievements.Add(new Model.Statistic.BattlesWon(10).SetKiipId("KIIP_ACHIEVEMENT_ID_20"));
			Achievement.achievements.Add(new Model.Statistic.BattlesWon(50).SetKiipId("KIIP_ACHIEVEMENT_ID_21"));
			Achievement.achievements.Add(new Model.Statistic.BattlesWon(200).SetKiipId("KIIP_ACHIEVEMENT_ID_22"));
			
			Achievement.achievements.Add(new Model.Statistic.ArmorBroken(25).SetKiipId("KIIP_ACHIEVEMENT_ID_23"));
			Achievement.achievements.Add(new Model.Statistic.ArmorBroken(100).SetKiipId("KIIP_ACHIEVEMENT_ID_24"));
			Achievement.achievements.Add(new Model.Statistic.ArmorBroken(500).SetKiipId("KIIP_ACHIEVEMENT_ID_25"));
			
			Achievement.achievements.Add(new Model.Statistic.AllAbilities().SetKiipId("KIIP_ACHIEVEMENT_ID_26"));
			
			Achievement.achievements.Add(new Model.Statistic.KnightSquadron().SetKiipId("KIIP_ACHIEVEMENT_ID_27"));
			
			// Loading starts only after the whole list is built; each Load reads the node keyed by
			// that achievement's id.
			foreach (Achievement achievement in Achievement.achievements)
			{
				achievement.Load();
			}
			
			// Survival entries use the same CareerTournament type as the career entries and differ
			// only by career name, which becomes part of the id and so of the save key, for
			// example CareerTournament5Survival versus CareerTournament5Normal.
			Achievement.survivalAchievements.Add(new Model.Statistic.CareerTournament("Survival", 1).SetKiipId("KIIP_ACHIEVEMENT_ID_28"));
			Achievement.survivalAchievements.Add(new Model.Statistic.CareerTournament("Survival", 2).SetKiipId("KIIP_ACHIEVEMENT_ID_29"));
			Achievement.survivalAchievements.Add(new Model.Statistic.CareerTournament("Survival", 5).SetKiipId("KIIP_ACHIEVEMENT_ID_30"));
			Achievement.survivalAchievements.Add(new Model.Statistic.CareerTournament("Survival", 10).SetKiipId("KIIP_ACHIEVEMENT_ID_31"));
			Achievement.survivalAchievements.Add(new Model.Statistic.CareerTournament("Survival", 15).SetKiipId("KIIP_ACHIEVEMENT_ID_32"));
			Achievement.survivalAchievements.Add(new Model.Statistic.CareerTournament("Survival", 20).SetKiipId("KIIP_ACHIEVEMENT_ID_33"));
			Achievement.survivalAchievements.Add(new Model.Statistic.CareerTournament("Survival", 25).SetKiipId("KIIP_ACHIEVEMENT_ID_34"));
			Achievement.survivalAchievements.Add(new Model.Statistic.CareerTournament("Survival", 30).SetKiipId("KIIP_ACHIEVEMENT_ID_35"));
			Achievement.survivalAchievements.Add(new Model.Statistic.CareerTournament("Survival", 35).SetKiipId("KIIP_ACHIEVEMENT_ID_36"));
			Achievement.survivalAchievements.Add(new Model.Statistic.CareerTournament("Survival", 40).SetKiipId("KIIP_ACHIEVEMENT_ID_37"));
			
			foreach (Achievement achievement in Achievement.survivalAchievements)
			{
				achievement.Load();
			}
		}
		
		/// <summary>
		/// Has no body; calling it only makes sure the static constructor has run, which
		/// KnightSquadron.MailSent relies on.
		/// </summary>
		public static void LoadAchievements()
		{
		}
		
		/// <summary>
		/// Counts the battle into every achievement of its kind (survival or career) and returns
		/// those it has just achieved.
		/// </summary>
		public static Achievement[] Calculate(TournamentResultsBase tournamentResults)
		{
			Achievements currentAchievements = new Achievements();
			// The list is chosen by the runtime type of the results: survival results go to
			// survivalAchievements, and anything else goes to achievements.
			foreach (Achievement achievement in tournamentResults is TournamentResultsSurvival ? survivalAchievements : achievements)
			{
				// Taken before counting so that an achievement already reached is never returned
				// again; for example, BattlesWon with a goal of 10 at 9 wins is returned after the
				// next won battle, but not after the one after that.
				bool achieved = achievement.IsAchieved();
				// Both overloads are called on every entry; each subclass overrides the one it
				// needs, and the other stays a no-op.
				achievement.OnBattleFinished(tournamentResults.lastBattle);
				achievement.OnBattleFinished(tournamentResults);
				// Saved after every battle, whether or not the progress changed.
				achievement.Save();
				if (!achieved && achievement.IsAchieved())
					currentAchievements.Add(achievement);
			}
			return currentAchievements.ToArray();
		}
		
		public static void SetAchivements()
		{
			UnityEngine.Debug.LogWarning("TODO fix HACK");
			currentAchievements = Achievement.achievements;
		}
		
		public static void ReportAll()
		{
		}
		
		// Calls after on report achievement from GameCenter
		public static void ReportFinishedGameCenter(string id)
		{
		}
		
		/// <summary>
		/// Returns the same object so the registration lines can chain it onto construction.
		/// </summary>
		public Achievement SetKiipId(string id)
		{
			this.kiipId = id;
			return this;
		}
		
		public virtual void OnBattleFinished(BattleResults results)
		{
		}
		
		public virtual void OnBattleFinished(TournamentResultsBase results)
		{
		}
		
		
		public static bool IsGameCenterAvailable()
		{
			return false;
		}
		
		public static bool IsKiipAvailable()
		{
			return false;
		}
		
		public void Report()
		{
			// IsGameCenterAvailable returns false, so ReportGameCenter is never called from here.
			if (Achievement.IsGameCenterAvailable())
			{
				this.ReportGameCenter();
			}
		}
		
		public string GetLocalizedTitle()
		{
			// For example, an id name of BattlesWon10 gives the key achievements__BattlesWon10.
			return Locale.T("achievements__" + GetIdName());
		}
	
		public string GetLocalizedDescription()
		{
			return Locale.T("achievements__" + GetIdName() + "_desc");
		}
		
		protected Preferences GetSaveNode()
		{
			// Progress is stored under a node named by GetId, so changing a class name or a
			// required amount in the registration changes the key and loses the stored progress.
			Preferences node = CD.player.personalSettings.GetStatisticNode();
			return node.GetNode(this.GetId());
		}
		
		public string GetId()
		{
			return kIdPrefix + GetIdName();
		}
	}
}
