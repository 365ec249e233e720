/*
 * Stores one player's progress in a preference slot named after the member number, beside small
 * holders for stamina, gacha timing and experience. Campaign progress lives in a node per
 * tournament number, and survival progress lives in the same shape under "SurvivalTournaments".
 * Each such node holds a won-battle index, per-battle stars and saved rivals. SetGold, AddGold and
 * SpendGold clamp gold into 0..MAX_MONEY. Most setters only change the node and leave saving to
 * Save. Survival start and end, the cached id lists, the friend-invitation times and a few
 * settings save at once.
 */
using System;
using System.Text;
using UnityEngine;

using Model;


namespace Model
{
	/// <summary>
	/// Counts uses against endurance. localUsed is a client-side offset added to the server's used
	/// count: ReduceUsageLocal lowers it and ResetLocalUsage, run on each profile sync, zeroes it.
	/// For example, endurance 5 and used 3 after one ReduceUsageLocal give UsedAmount 2 and remain
	/// 3.
	/// </summary>
	public class Stamina
	{
		public int endurance;
		public int used;
		public int restorationPeriod;
		public int timeLeft;
		public ServerShopProvider.Item refillProduct;
		
		private int localUsed = 0;
	
		public bool isExpired()
		{
			return remain == 0;
		}
		
		public int remain
		{
			get { return endurance - UsedAmount; }
		}
		
		public void ReduceUsageLocal()
		{
			localUsed --;
		}
		
		public void ResetLocalUsage()
		{
			localUsed = 0;
		}
		
		public int UsedAmount
		{
			get { return used + localUsed; }
		}
	}
	
	/// <summary>
	/// nextTimeFree is a count of minutes. InitNextTime turns it into an absolute local time, and
	/// PlayerProfile.Sync calls InitNextTime. Before that first call, nextTime holds DateTime's
	/// default value, so IsGatchaFree returns true.
	/// </summary>
	public class GatchaInfo {
		private DateTime nextTimeForFree = new DateTime();
		public Lobby.Reward gatchaPrice;
		public int nextTimeFree;
		public int playingCount;
		
		public DateTime nextTime {
			get { return nextTimeForFree; }
		}
		
		public void InitNextTime()
		{
			nextTimeForFree = DateTime.Now + new TimeSpan(0, nextTimeFree, 0);
		}

		public TimeSpan TimeLeft()
		{
			// Returns the stored minute count as a span, not the time left since InitNextTime. For
			// example, nextTimeFree = 90 always gives 1 hour 30 minutes.
			return TimeSpan.FromMinutes((double)nextTimeFree);
		}
		
		public bool IsGatchaFree()
		{
			return DateTime.Now > nextTime;
		}
	}
	
	public class Experience {
		public int current;
		public int level;
		public int total = 1;
	}

	public class Player
	{
		public const int LEVEL_CAP = 20;
		public const int MAX_MONEY = 999999999;
		public const int MAX_HEALTH_BOTTLE = 999;
		public const int SURVIVAL_INITIAL_MONEY = 1000;
		public const float HEALTH_BOTTLE_RECOVERY = 0.5f;
		public const int START_CRYSTALS_AMOUNT = 2;
		
		protected Preferences prefs;
		
		protected long slot;

		/// <summary>
		/// Opens the slot named after the member number. The Crystals line writes
		/// START_CRYSTALS_AMOUNT (2) when no value is stored yet; otherwise it writes back the
		/// stored value unchanged.
		/// </summary>
		public Player(long slot)
		{
			prefs = Preferences.GetSlot(slot.ToString());
			
			this.slot = slot;

			prefs.SetInt("Crystals", prefs.GetInt("Crystals", START_CRYSTALS_AMOUNT));
		}
		
		/// <summary>
		/// Returns the number given to the constructor, which PlayerProfile compares with the
		/// current member number to decide whether to open a new slot.
		/// </summary>
		public long GetMemberNo()
		{
			return slot;
		}
		
		public void Save()
		{
			prefs.Save();
		}
		
		/// <summary>
		/// Skips profiles without a knight, which leaves any earlier cached JSON in place. This
		/// method does not save.
		/// </summary>
		public void CachePlayerProfile(PlayerProfile profile) {
			if (profile.knight != null)
			{
				string json = MiniJSON.JsonEncode(profile);
				prefs.SetString("PlayerProfile", json);
			}
		}

		/// <summary>
		/// Returns null when nothing is cached. Otherwise it decodes into a fresh PlayerProfile,
		/// whose constructor also binds it to the shared Player.
		/// </summary>
		public PlayerProfile GetCachedPlayerProfile() {
			string profile = prefs.GetString("PlayerProfile", string.Empty);
			if (profile == string.Empty) {
				return null;
			}

			return MiniJSON.JsonDecode<PlayerProfile>(new PlayerProfile(), profile);
		}
		
		/// <summary>
		/// A missing entry yields an empty EventIds; PlayerProfile still guards against a null
		/// result or a null id list.
		/// </summary>
		public EventIds GetCachedEventsIds() 
		{
			string json = prefs.GetString("GameEventsIds", string.Empty);
			if(json == string.Empty)
				return new EventIds();
			
			return MiniJSON.JsonDecode<EventIds>(new EventIds(), json);
		}
		
		public void SaveEventsIds(EventIds ids)
		{
			string json = MiniJSON.JsonEncode(ids);
			prefs.SetString("GameEventsIds", json);
			prefs.Save();
		}

		public Prizes GetCachedPrizesIds() 
		{
			string json = prefs.GetString("GamePrizes", string.Empty);
			if(json == string.Empty)
				return new Prizes();
			
			return MiniJSON.JsonDecode<Prizes>(new Prizes(), json);
		}
		
		public void SavePrizesIds(Prizes ids)
		{
			string json = MiniJSON.JsonEncode(ids);
			prefs.SetString("GamePrizes", json);
			prefs.Save();
		}
		
		/// <summary>
		/// Also raises MaxSurvivalLevel when the new level is higher, so this method never lowers
		/// the maximum. For example, setting 3 and then 1 leaves SurvivalLevel 1 and
		/// MaxSurvivalLevel 3.
		/// </summary>
		public void SetSurvivalLevel(int tournament)
		{
			prefs.SetInt("SurvivalLevel", tournament);
			
			if(tournament > prefs.GetInt("MaxSurvivalLevel", 0))
				prefs.SetInt("MaxSurvivalLevel", tournament);

		}
		
		public int GetSurvivalLevel()
		{
			return prefs.GetInt("SurvivalLevel", 0);
		}
		
		public int GetMaxSurvivalLevel()
		{
			return prefs.GetInt("MaxSurvivalLevel", 0);			
		}
		
		public bool IsSurvivalLaunched()
		{
			return prefs.GetInt("isSurvivalLaunched", 0) == 1;
		}
		
		/// <summary>
		/// Starts a run from a cleared survival tree with 2 health bottles and full HP, and adds
		/// SURVIVAL_INITIAL_MONEY on top of the current gold through the clamp before saving.
		/// </summary>
		public void SurvivalLaunch()
		{
			prefs.GetNode("SurvivalTournaments").Clear();
			prefs.SetInt("isSurvivalLaunched", 1);
			prefs.SetInt("HealthBottle", 2);
			prefs.SetFloat("HPPercent", 1.0f);
			
			AddGold(SURVIVAL_INITIAL_MONEY);
			
			prefs.Save();
		}
		
		/// <summary>
		/// Adding -MAX_MONEY brings gold to 0 through the clamp whatever the balance was. The
		/// stored survival tournament becomes 0, but GetTournamentSurvival reads it clamped up to
		/// 1.
		/// </summary>
		public void SurvivalEnd()
		{
			prefs.SetInt("isSurvivalLaunched", 0);
			prefs.GetNode("SurvivalTournaments").Clear();
			
			SetTournamentSurvival(0);
			Preferences node = prefs.GetNode("SurvivalKnight");
			node.Clear();
			
			node = prefs.GetNode("SurvivalAbilities");
			node.Clear();
			
			AddGold(-MAX_MONEY);
			
			this.Save();
		}
		
		/// <summary>
		/// Campaign nodes sit directly under the slot and are named by number, for example "3".
		/// Survival nodes sit under "SurvivalTournaments", so the same number does not reach the
		/// same node.
		/// </summary>
		protected Preferences TournamentNode(int tournament)
		{
			return prefs.GetNode(tournament.ToString());
		}
		
		protected Preferences TournamentSurvivalNode(int tournament)
		{
			return prefs.GetNode("SurvivalTournaments").GetNode(tournament.ToString());
		}
		
		/// <summary>
		/// Stars are keyed "battle" plus the index, so battleNo 2 reads "battle2" inside the
		/// tournament's "BattleStars" node.
		/// </summary>
		public int GetBattleStars(int tournament, int battleNo)
		{
			return TournamentNode(tournament).GetNode("BattleStars").GetInt("battle" + battleNo);
		}
		
		public int GetBattleStarsSurvival(int tournament, int battleNo)
		{
			return TournamentSurvivalNode(tournament).GetNode("BattleStars").GetInt("battle" + battleNo);
		}
		
		public void SetBattleStarsSurvival(int tournament, int battleNo, int stars)
		{
			Preferences node = TournamentSurvivalNode(tournament).GetNode("BattleStars");
			
			node.SetInt("battle" + battleNo, stars);
		}
		
		public void SetBattleStars(int tournament, int battleNo, int stars)
		{
			Preferences node = TournamentNode(tournament).GetNode("BattleStars");
			
			node.SetInt("battle" + battleNo, stars);
		}
		
		/// <summary>
		/// Stores the index of the last won battle, where -1 means none; -1 is also the read
		/// default in GetBattleWin. Unlike SetBattleWinSurvival, this method does not save.
		/// </summary>
		public void SetBattleWin(int tournament, int battleNo)
		{
			Preferences node = TournamentNode(tournament);

			node.SetInt("WinBattle", battleNo);
		}
		
		public void SetBattleWinSurvival(int tournament, int battleNo)
		{
			Preferences node = TournamentSurvivalNode(tournament);
			
			node.SetInt("WinBattle", battleNo);
			node.Save();
		}
		
		/// <summary>
		/// Flags the restart and resets the won index to -1; neither step saves.
		/// </summary>
		public void RestartTournament(int tournament)
		{
			SetNeedRestart(tournament, true);
			SetBattleWin(tournament, -1);
		}
		
		public void SetNeedRestart(int tournament, bool restart)
		{
			Preferences node = TournamentNode(tournament);
			node.SetBool("restart", restart);

		}
		
		public bool NeedRestartTournament(int tournament)
		{
			Preferences node = TournamentNode(tournament);
			return node.GetBool("restart");
		}
		
		public int GetBattleWin(int tournament)
		{
			Preferences node = TournamentNode(tournament);

			return node.GetInt("WinBattle", -1);
		}
		
		public int GetBattleWinSurvival(int tournament)
		{
			Preferences node = TournamentSurvivalNode(tournament);
			
			return node.GetInt("WinBattle", -1);
		}
		
		/// <summary>
		/// Only moves the won tournament forward. With 4 stored, WinTournament(3) changes nothing
		/// and WinTournament(6) stores 6.
		/// </summary>
		public void WinTournament(int tournament)
		{
			if (GetWonTournament() < tournament)
			{
				prefs.SetInt("WinTournament", tournament);
			}
		}
		
		public int GetWonTournament()
		{
			return prefs.GetInt("WinTournament", 0);
		}
		
		// Rival
		public void SaveTournamentRival(int tournament, int battle, Knight rival)
		{
			// The local prefs hides the field and points at this battle's rival node. Flags are
			// stored as the ints 0 and 1.
			Preferences prefs = TournamentNode(tournament).GetNode("Rivals").GetNode(battle.ToString());
			
			prefs.SetString("Career", rival.career.name);
			prefs.SetInt("Level", rival.knightLevel);
			prefs.SetInt("Boss", rival.boss ? 1 : 0);
			prefs.SetInt("Face", (int)rival.face);
			prefs.SetInt("Hair", (int)rival.hair);
			prefs.SetInt("Future", rival.future ? 1 : 0);
			prefs.SetInt("Giant", rival.giant ? 1 : 0);
			prefs.SetInt("Gnome", rival.gnome ? 1 : 0);
		}
		
		/// <summary>
		/// Returns null when no career was saved for this battle. A boss in tournament 5 is built
		/// as a level-5 "normal" knight and then given the saved level. Its abilities still come
		/// from the saved career at the knight's level, with false passed for the boss flag.
		/// </summary>
		public Knight LoadTournamentRival(int tournament, int battle)
		{
			Preferences prefs = TournamentNode(tournament).GetNode("Rivals").GetNode(battle.ToString());
			
			string career = prefs.GetString("Career");
			int level = prefs.GetInt("Level");
			bool boss = prefs.GetInt("Boss") == 1;
			bool giant = prefs.GetInt("Giant") == 1;
			bool gnome = prefs.GetInt("Gnome") == 1;
			bool future = prefs.GetInt("Future") == 1;
			
			if (string.IsNullOrEmpty(career))
			{
				return null;
			}
			
			Knight rival = boss && tournament == 5 ? new Knight("normal", 5, future) : new Knight(career, level, future);
			
			if (boss && tournament == 5)
				rival.knightLevel = level;
						
			rival.SetAbilities(Abilities.GetAbilityNamesByCareerAndLevel(career, rival.knightLevel, false));
			rival.boss = boss;
			rival.future = future;
			rival.giant = giant;
			rival.gnome = gnome;
			rival.face = (KnightHead.FaceType)prefs.GetInt("Face");
			rival.hair = (KnightHead.HairType)prefs.GetInt("Hair");
			return rival;
		}

		/// <summary>
		/// Reads the same node and builds the rival in the same way as LoadTournamentRival.
		/// </summary>
		public Knight LoadTournamentRivalForNewMaps(int tournament, int battle)
		{
			Preferences prefs = TournamentNode(tournament).GetNode("Rivals").GetNode(battle.ToString());
			
			string career = prefs.GetString("Career");
			int level = prefs.GetInt("Level");
			bool boss = prefs.GetInt("Boss") == 1;
			bool giant = prefs.GetInt("Giant") == 1;
			bool gnome = prefs.GetInt("Gnome") == 1;
			bool future = prefs.GetInt("Future") == 1;
			
			if (string.IsNullOrEmpty(career))
			{
				return null;
			}
			
			Knight rival = boss && tournament == 5 ? new Knight("normal", 5, future) : new Knight(career, level, future);
			
			if (boss && tournament == 5)
				rival.knightLevel = level;
			
			rival.SetAbilities(Abilities.GetAbilityNamesByCareerAndLevel(career, rival.knightLevel, false));
			rival.boss = boss;
			rival.giant = giant;
			rival.gnome = gnome;
			rival.future = future;
			rival.face = (KnightHead.FaceType)prefs.GetInt("Face");
			rival.hair = (KnightHead.HairType)prefs.GetInt("Hair");
			return rival;
		}
		
		public void SaveTournamentSurvivalCareer(int tournament, string careerName)
		{
			Preferences prefs = TournamentSurvivalNode(tournament);
			
			prefs.SetString("CareerName", careerName);
		}
		
		/// <summary>
		/// Reads "normal" when no career was stored for that survival tournament.
		/// </summary>
		public string LoadTournamentSurvivalCareer(int tournament)
		{
			Preferences prefs = TournamentSurvivalNode(tournament);
			
			return prefs.GetString("CareerName", "normal");
		}
		
		/// <summary>
		/// Keeps only career, level and the boss flag. The survival loader rebuilds abilities from
		/// these and passes the boss flag, while the campaign loaders pass false.
		/// </summary>
		public void SaveTournamentSurvivalRival(int tournament, int battle, Knight rival)
		{
			Preferences prefs = TournamentSurvivalNode(tournament).GetNode("Rivals").GetNode(battle.ToString());
			
			prefs.SetString("Career", rival.career.name);
			prefs.SetInt("Level", rival.knightLevel);
			prefs.SetInt("Boss", rival.boss ? 1 : 0);
		}
		
		public Knight LoadTournamentSurvivalRival(int tournament, int battle)
		{
			Preferences prefs = TournamentSurvivalNode(tournament).GetNode("Rivals").GetNode(battle.ToString());
			
			string career = prefs.GetString("Career");
			int level = prefs.GetInt("Level");
			bool boss = prefs.GetInt("Boss") == 1;
			
			if (string.IsNullOrEmpty(career))
			{
				return null;
			}
			
			Knight rival = new Knight(career, level) {
				boss = boss
			};
			rival.SetAbilities(Abilities.GetAbilityNamesByCareerAndLevel(career, level, boss));
			return rival;
		}
		
		/// <summary>
		/// Defaults to 1 and clamps into 1..License.GetMaxTournament(). For example, a stored 9
		/// with a maximum of 6 reads as 6.
		/// </summary>
		public int GetTournament()
		{
			int tournament = prefs.GetInt("Tournament", 1);
			return Mathf.Clamp(tournament, 1, License.GetMaxTournament());
		}
		
		public void SetTournament(int tournament)
		{
			prefs.SetInt("Tournament", tournament);
		}
		
		public bool IsTournamentWon(int level)
		{
			return GetWonTournament() >= level;
		}
		
		public int GetTournamentSurvival()
		{
			int tournament = prefs.GetInt("TournamentSurvival", 1);
			return Mathf.Clamp(tournament, 1, License.GetMaxTournament());
		}
		
		public void SetTournamentSurvival(int tournament)
		{
			prefs.SetInt("TournamentSurvival", tournament);
		}
		
		public virtual int GetGold()
		{
			return prefs.GetInt("Gold");
		}
		
		public virtual void SetGold(int amount)
		{
			prefs.SetInt("Gold", Mathf.Clamp(amount, 0, MAX_MONEY));
		}
		
		/// <summary>
		/// AddGold reads through GetGold before clamping the sum. For example, 500 plus -800 stores
		/// 0.
		/// </summary>
		public virtual void AddGold(int amount)
		{
			prefs.SetInt("Gold", Mathf.Clamp(GetGold() + amount, 0, MAX_MONEY));
		}
		
		public virtual void SpendGold(int amount)
		{
			AddGold(-amount);
		}
		
		public void SetHitPointPercent(float hitPointsPercent)
		{
			prefs.SetFloat("HPPercent", Mathf.Clamp(hitPointsPercent, 0, 1.0f));
		}
		
		public float GetHitPointPercent()
		{
			return prefs.GetFloat("HPPercent", 1.0f);
		}
		
		public int GetHealthBottleAmount()
		{
			return prefs.GetInt("HealthBottle");
		}
		
		public void AddHealthBottle(int amount)
		{
			prefs.SetInt("HealthBottle", prefs.GetInt("HealthBottle") + amount);
		}
		
		/// <summary>
		/// Refuses at exactly full or exactly zero HP without spending a bottle. Otherwise it
		/// spends one bottle and adds HEALTH_BOTTLE_RECOVERY (0.5), capped at 1 by
		/// SetHitPointPercent, so 0.7 becomes 1.0 and 0.3 becomes 0.8.
		/// </summary>
		public bool UseHealthBottle()
		{
			if (GetHitPointPercent() == 1.0f || GetHitPointPercent() == 0.0f)
			{
				return false;
			}
			
			if (! UseHealthBottle(prefs, "HealthBottle"))
			{
				return false;
			}
			
			SetHitPointPercent(GetHitPointPercent() + HEALTH_BOTTLE_RECOVERY);
			
			return true;
		}
		
		/// <summary>
		/// Returns false and leaves the count unchanged when it is 0 or below; otherwise it stores
		/// one less.
		/// </summary>
		protected bool UseHealthBottle(Preferences node, string name)
		{
			int amount = node.GetInt(name);
			
			if (amount <= 0)
			{
				return false;
			}

			node.SetInt(name, amount - 1);
			
			return true;
		}

		internal Preferences GetStatisticNode()
		{
			return prefs.GetNode("Statistic");
		}

		internal Preferences GetReceiptNode()
		{
			return prefs.GetNode("Receipt");
		}
		
		public bool IsIntroPlayed()
		{
			return prefs.GetInt("IsIntroPlayed") == 1;
		}
		
		public void SetIntroPlayed()
		{
			prefs.SetInt("IsIntroPlayed", 1);
		}
		
		public bool IsIntroPvpPlayed()
		{
			return prefs.GetInt("IsIntroPvpPlayed") == 1;
		}
		
		public void SetIntroPvpPlayed()
		{
			prefs.SetInt("IsIntroPvpPlayed", 1);
		}
		
		/// <summary>
		/// Score lives in the "Statistic" node. A zero score returns early and writes nothing.
		/// </summary>
		public void AddScore(int score)
		{
			if (score == 0)
			{
				return;
			}
			
			int newScore = GetScore() + score;
			
			GetStatisticNode().SetInt("Score", newScore);
		}
		
		public int GetScore()
		{
			return GetStatisticNode().GetInt("Score");
		}
		
		public Preferences GetPrefs()
		{
			return prefs;
		}
		
		public int GetLastRegistrationAttemptLevel()
		{
			return prefs.GetInt("RegistrationAttemptLevel", 4);
		}
		
		public void SetLastRegistrationAttemptLevel(int level)
		{
			prefs.SetInt("RegistrationAttemptLevel", level);
		}
		
		public bool IsRegistered()
		{
			return prefs.GetBool("IsRegistered");
		}
		
		public void SetRegistered()
		{
			prefs.SetBool("IsRegistered", true);
		}

		public string GetMultiplayerAdMessage()
		{
			int winTournament = this.GetWonTournament();
			// The threshold starts at 10 won tournaments, and the key is used exactly as spelled.
			int nextLevelAd = prefs.GetInt("mutiplayerAdShown", 10);
			if (winTournament < nextLevelAd)
				return null;
			
			// Each call at or past the threshold moves it up by 10, even when no text follows. For
			// example, a first call at 15 wins moves it to 20 and returns null, and text comes
			// back only when the won count is exactly 10 or 20 at that moment.
			prefs.SetInt("mutiplayerAdShown", nextLevelAd + 10);
			
			switch(winTournament)
			{
				case 10:
					return Locale.T("global_multiplayer_advertisment_harad");
				case 20:
					return Locale.T("global_multiplayer_advertisment_mordred");
			}
			
			return null;
		}
		
		public string GetPlayerFace()
		{
			return prefs.GetString("PlayerFace", "normal_player");
		}
		
		public void SetPlayerFace(string val)
		{
			prefs.SetString("PlayerFace", val);
		}
		
		/// <summary>
		/// True for any stored value other than 1, so ResetFirstStart makes this true again.
		/// </summary>
		public bool IsFirstStart() 
		{
			return prefs.GetInt("FirstStart") != 1;
		}
		
		public void SetCompleteFirstStart() 
		{
			prefs.SetInt("FirstStart", 1);
		}
		
		public void ResetFirstStart()
		{
			prefs.SetInt("FirstStart", 0);
		}
		
		public void SetCompleteFirstChangeFace()
		{
			prefs.SetInt("FirstChangeFace", 1);
		}
		
		public void SetCompleteFirstChangeFace_()
		{
			prefs.SetInt("FirstChangeFace", 0);
		}
		
		public void ResetCompleteFirstChangeFace()
		{
			prefs.SetInt("FirstChangeFace", 0);
		}
		
		public bool IsCompleteFirstChangeFace()
		{
			return prefs.GetInt("FirstChangeFace") == 1;
		}
		
		public void SetCompleteFirstChangeName()
		{
			prefs.SetInt("FirstChangeName", 1);
		}
		
		public void ResetCompleteFirstChangeName()
		{
			prefs.SetInt("FirstChangeName", 0);
		}
		
		public bool IsCompleteFirstChangeName()
		{
			return prefs.GetInt("FirstChangeName") == 1;
		}
		
		// for pvp rewards
		public bool IsFirstPvpWin()
		{
			return prefs.GetInt("FirstPvpWin") == 1;
		}

		public void SetFirstPvpWin()
		{
			prefs.SetInt("FirstPvpWin", 1);
		}

		// for pvp rules
		public bool IsShowPvpRules()
		{
			return prefs.GetInt("PvpRules") == 1;
		}
		
		public void SetShowPvpRules()
		{
			prefs.SetInt("PvpRules", 1);
		}

		/// <summary>
		/// Each invitation time is stored under a key built from the friend id, and the setter
		/// saves at once.
		/// </summary>
		public string GetFriendInvitationTime(string friendId)
		{
			return prefs.GetString("FriendInvitationTime_" + friendId, string.Empty);
		}

		public void SetFriendInvitationTime(string time, string friendId)
		{
			prefs.SetString("FriendInvitationTime_" + friendId, time);
			prefs.Save();
		}

		public string GetMid()
		{
			return prefs.GetString("line_mid", string.Empty);
		}
		
		public void SetMid(string mid)
		{
			prefs.SetString("line_mid", mid);
		}

		/// <summary>
		/// Saves at once, like SetFriendInvitationTime.
		/// </summary>
		public void SetLastAvailableSlots(int slots)
		{
			prefs.SetInt("available_slots", slots);
			prefs.Save();
		}

		public int GetLastAvailableSlots()
		{
			return prefs.GetInt("available_slots", 0);
		}
	}
}
