// Stands in for the game's lobby server on localhost: chunks "name##json" in, "name##OK##playerUpdate##data" out, one profile per uniqueId kept in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	/// <summary>
	/// A request's name is the client's url ("/armor-buy/uid") or a socket message
	/// ("offlineBattle_battleFinish"), and its reply carries the same name. The profile goes along as
	/// playerUpdate after a login, whenever a request changed it, and with a reply that is the profile
	/// (the client waits for the update of player-update, load-friends and tournament-friends). The client's PING is its answer
	/// to the server's.
	/// </summary>
	public class LobbyServer : ChunkServer
	{
		public class Refused : Exception
		{
			public Refused(string status) : base(status) { }
		}

		/// <summary>
		/// The match server (MatchServer) that the login and the match makers name.
		/// </summary>
		public string matchHost = "localhost";
		public int matchPort = 10007;

		/// <summary>
		/// The daily tournament ends at midnight; a duel of it finished later ends it and pays its prize.
		/// </summary>
		public DateTime dailyEnd = DateTime.Today.AddDays(1);

		Dictionary<string, Member> members = new Dictionary<string, Member>();
		static long lastMemberNo = 1000;

		public LobbyServer(int port = 0) : base(port)
		{
		}

		protected override void Serve(Stream stream)
		{
			Member session = null;
			try
			{
				while (true)
				{
					string text = Receive(stream);
					if (text.StartsWith("PING"))
						continue;
					int split = text.IndexOf("##");
					string name = split < 0 ? text : text.Substring(0, split);
					string body = split < 0 ? "" : text.Substring(split + 2);
					string reply;
					lock (members)
						reply = Answer(name, body, ref session);
					if (reply != null)
						Send(stream, reply);
				}
			}
			catch (Exception)
			{
			}
			lock (members)
				if (session != null)
					session.connections--;
		}

		Member Find(string uniqueId)
		{
			Member member;
			if (!members.TryGetValue(uniqueId, out member))
				members[uniqueId] = member = new Member(uniqueId, Interlocked.Increment(ref lastMemberNo));
			return member;
		}

		/// <summary>
		/// A member's knight, as the match server hands it to the players.
		/// </summary>
		public JObject Knight(long memberNo)
		{
			lock (members)
				return (JObject)FindByNo(memberNo).knight.DeepClone();
		}

		Member FindByNo(long memberNo)
		{
			Member member = members.Values.FirstOrDefault(m => m.memberNo == memberNo);
			if (member == null)
				throw new Refused("unknown_member");
			return member;
		}

		/// <summary>
		/// Urls carry the uniqueId after the name; socket messages belong to the player who logged in
		/// on this connection. Messages sent without waiting for a reply (battle_newRound …) get none.
		/// </summary>
		string Answer(string name, string body, ref Member session)
		{
			string[] args;
			string command;
			Member member;
			if (name.StartsWith("/"))
			{
				string[] parts = name.Split('/');
				command = parts[1];
				args = parts.Skip(3).ToArray();
				member = Find(parts[2]);
				if (command == "dalrolia-login")
				{
					if (session != null)
						session.connections--;
					session = member;
					member.connections++;
				}
			}
			else
			{
				string[] parts = name.Split('_');
				command = parts[0] + "_" + (parts.Length > 1 ? parts[1] : "");
				args = parts.Skip(2).ToArray();
				member = session;
				if (member == null)
					return name + "##" + "illegal_session" + "####";
			}
			member.profile["sync"]["league"]["dailyTournament"]["description"]["tournamentEndsInSec"] = (long)Math.Max(0, (dailyEnd - DateTime.Now).TotalSeconds);
			string before = member.profile.ToString(Formatting.None);
			object data;
			try
			{
				data = Handle(command, args, body.StartsWith("{") ? JObject.Parse(body) : new JObject(), member);
			}
			catch (Refused refused)
			{
				return name + "##" + refused.Message + "####";
			}
			catch (Exception e)
			{
				Console.Error.WriteLine("[server] " + name + ": " + e);
				return name + "##server_error####";
			}
			Console.WriteLine("[server] " + name);
			if (data == null)
				return null;
			member.Refresh();
			string profile = member.profile.ToString(Formatting.None);
			string update = command == "dalrolia-login" || data == member.profile || profile != before ? profile : "";
			return name + "##OK##" + update + "##" + JToken.FromObject(data).ToString(Formatting.None);
		}

		object Handle(string command, string[] args, JObject request, Member m)
		{
			JObject profile = m.profile;
			switch (command)
			{
			case "get-member-no":
				return new { m.memberNo };
			case "dalrolia-login":
				m.country = (string)request["playerCountry"] ?? "";
				// The tutorial's levels are scenes, which are not part of the project: the stand-in
				// counts it as passed, so a login goes to the menu.
				// The battles fought against the member while away, not yet answered, come with the login.
				return new { playerProfile = profile, results = m.offlineResults.Where(r => !(bool)r["handled"]), gameUrl = matchHost, gamePort = matchPort, isTutorialPassed = true, invitations = m.invitedBy.Select(n => n.ToString()), questsCount = m.quests.Any(q => !(bool)q["seen"]) ? 2 : m.quests.Count > 0 ? 1 : 0 };
			case "player-update":
			case "tournament-friends":
			case "load-friends":
			case "advertisement-reward": // no advertisement is ever shown here, so none is rewarded
				return profile;
			case "nick-update":
				string nick = (string)request["nick"];
				bool used = members.Values.Any(o => o != m && o.name == nick);
				if (!used && !(bool)request["onlyCheckIfExist"])
					profile["name"] = nick;
				return new { playerProfile = profile, used };
			case "face-update":
				m.knight["face"] = int.Parse(args[0]);
				m.knight["hair"] = int.Parse(args[1]);
				return profile;
			case "armor-shop":
				return ArmorShop(m);
			case "armor-buy":
			case "armor-rent":
				JObject bought = Take(m.shop, request);
				if (!m.Pay((int)bought["priceGold"], (int)bought["priceCrystals"]))
					throw new Refused("not_enough_money");
				m.shop.Remove(bought);
				m.inventory.Add(bought);
				return ArmorShop(m);
			case "armor-sell":
				JObject sold = Take(m.inventory, request);
				m.inventory.Remove(sold);
				sold["isEquipped"] = false;
				m.shop.Add(sold);
				m.Earn((int)sold["priceGold"], (int)sold["priceCrystals"]);
				return ArmorShop(m);
			case "armor-equip":
				JObject equipped = Take(m.inventory, request);
				foreach (JToken item in m.inventory.Where(i => (int)i["armor"]["armorType"] == (int)equipped["armor"]["armorType"]))
					item["isEquipped"] = false;
				equipped["isEquipped"] = true;
				return ArmorShop(m);
			case "magic-shop":
				return new { items = Member.abilities[(string)m.knight["career"]].Select(a => new { ability = a, priceGold = 50, priceCrystals = 0, locked = false, lockedDescription = "" }) };
			case "magic-buy":
				int amount = int.Parse(args[1]);
				if (!Member.abilities[(string)m.knight["career"]].Contains(args[0]) || !m.Pay(50 * amount, 0))
					throw new Refused("not_enough_money");
				JArray abilities = (JArray)m.knight["abilities"];
				JToken owned = abilities.FirstOrDefault(a => (string)a["name"] == args[0]);
				if (owned == null)
					abilities.Add(owned = JObject.FromObject(new { name = args[0], amount = 0, position = 8 }));
				owned["amount"] = (int)owned["amount"] + amount;
				Equip(m, request);
				return profile;
			case "magic-equip":
				Equip(m, request);
				return profile;
			case "bank-shop":
				return new { tabs = new[] { Tab("Gold", Products.bank) } };
			case "buff-shop":
				return new { tabs = new[] { Tab("Amulets", Products.amulets) } };
			case "career-shop":
				return new { items = Products.careers };
			case "buff-buy":
				Products.Buy(m, args[0], int.Parse(args[1]));
				return new { playerProfile = profile };
			case "coin-balance-android":
				return new { playerProfile = profile, money = new { crystalFree = profile["crystals"], crystalPurchased = 0, goldFree = profile["gold"], goldPaid = 0, endurancePvpPaid = 0, endurancePvePaid = 0 } };
			case "receipt-buy-android":
				// No store is reachable from here, so no receipt can be checked: none is processed.
				return new { playerProfile = profile, processedReceipts = new string[0] };
			case "titles":
				return new { playerProfile = profile, titles = Titles(m), reward = new { gold = 0, crystals = 0 } };
			case "titles-select":
				JToken title = Titles(m).FirstOrDefault(t => (string)t["name"] == args[0]);
				if (args[0] != "empty_title" && (title == null || !(bool)title["isAccessible"]))
					throw new Refused("title_locked");
				if (title != null)
					title["isUsed"] = true;
				profile["title"] = title;
				return new { playerProfile = profile, reward = new { gold = 0, crystals = 0 } };
			case "find-friends":
				string pattern = ((string)request["pattern"] ?? "").ToLowerInvariant();
				return new { results = members.Values.Where(o => o != m && o.name.ToLowerInvariant().Contains(pattern)).Select(o => Entry(o, !IsFriend(m, o) && !m.invited.Contains(o.memberNo))) };
			case "invite-friend":
				Member invitee = FindByNo(long.Parse((string)request["memberNo"]));
				bool canInvite = invitee != m && !IsFriend(m, invitee) && !m.invited.Contains(invitee.memberNo);
				if (canInvite)
				{
					m.invited.Add(invitee.memberNo);
					invitee.invitedBy.Add(m.memberNo);
				}
				return new { result = new { gold = 0, crystals = 0 }, playerProfile = profile, invitations = m.invited.Select(n => n.ToString()), canInvite };
			case "pending-friend-invitations":
				return new { results = m.invitedBy.Select(n => Entry(FindByNo(n), true)).Concat(m.invited.Select(n => Entry(FindByNo(n), false))) };
			case "accept-friend-invitation":
				Member friend = FindByNo(long.Parse(args[0]));
				if (!m.invitedBy.Remove(friend.memberNo))
					throw new Refused("no_invitation");
				friend.invited.Remove(m.memberNo);
				((JArray)profile["sync"]["friends"]["friends"]).Add(friend.FriendInfo(friend.connections > 0));
				((JArray)friend.profile["sync"]["friends"]["friends"]).Add(m.FriendInfo(true));
				return profile;
			case "friend-info":
				return new { player = Stats(m), friend = Stats(FindByNo(long.Parse(args[0]))) };
			case "campaign-report":
				return new { playerProfile = profile, results = CampaignReport(m, int.Parse(args[0]), args[1], request) };
			case "statistics":
				return new { playerProfile = profile, statistics = Ranking(m), isOffered = true };
			case "personal-statistics":
				m.statistics = request;
				return new { };
			case "gatcha":
				return Gatcha(m, int.Parse(args[0]));
			case "offline-results":
				List<Member> byRating = members.Values.OrderByDescending(o => (int)o.knight["rating"]).ToList();
				List<Member> byCampaign = members.Values.OrderByDescending(o => (int)o.profile["sync"]["campaign"]["level"]).ToList();
				return new { leaderboard = new { campaign = byCampaign.Select((o, i) => o.PlayerInfo(i + 1)), trophies = byRating.Select((o, i) => o.PlayerInfo(i + 1)) }, m.offlineResults, m.onlineResults };
			case "report-revenage":
				JToken record = m.offlineResults.FirstOrDefault(r => (string)r["battleRecordId"] == args[0]);
				if (record == null)
					throw new Refused("unknown_battle");
				record["handled"] = true;
				return new { result = "OK" };
			case "quests":
				return new { m.quests, mainQuest = new { id = 0, description = "Finish quests", progressVal = 0, progressMax = 10, prize = new { money = new { gold = 0, crystals = 10 } } } };
			case "quests-mark-seen":
				foreach (JToken quest in m.quests)
					quest["seen"] = true;
				return new { ok = true };
			case "quest-abandon":
				JToken abandoned = m.quests.FirstOrDefault(q => (string)q["id"] == args[0]);
				if (abandoned == null)
					return new { ok = false };
				JObject newQuest = m.Quest();
				newQuest["exchanged"] = true;
				abandoned.Replace(newQuest);
				return new { ok = true, newQuest };
			case "mail-register":
				m.mail = (string)request["mail"];
				return new { message = "", sent = true };
			case "mail-recovery-request":
				// Nothing is mailed: the stand-in only tells whether an account has that address.
				return new { message = "", sent = members.Values.Any(o => o.mail != null && o.mail == (string)request["mail"]) };
			case "offlineBattle_create":
				m.lastTournament = long.Parse(args[0]);
				return OfflineBattle(m, long.Parse(args[1]));
			case "offlineBattle_battleFinish":
			case "battle_battleFinish":
				return new { results = DuelFinish(m, (int)request["result"] == 0, request["spendAbilities"] as JArray), playerProfile = profile };
			case "matchMake_create":
				return new { playerId = m.memberNo, friendId = long.Parse(args[1]), serverHost = matchHost, serverPort = matchPort, matching = true };
			case "matchFind_create":
				return new { playerId = m.memberNo, friendId = 0, serverHost = matchHost, serverPort = matchPort, matching = false };
			case "battle_create":
				m.lastTournament = long.Parse(args[0]);
				m.lastOpponent = long.Parse(args[1]);
				return null;
			case "battle_newRound":
			case "battle_battleDisconnect":
			case "battle_lobbyDisconnect":
			case "battle_spendAbility":
				return null;
			}
			throw new Refused("unknown_request");
		}

		static object ArmorShop(Member m)
		{
			return new { playerProfile = m.profile, items = m.shop, inventory = m.inventory, refreshShopProduct = Products.refresh, upgradeShopProduct = Products.upgrade, fullSetBonuses = new int[0], remainTime = 3600000 };
		}

		/// <summary>
		/// The item of the list whose armour is the request's, compared as the client compares armour.
		/// </summary>
		static JObject Take(JArray items, JObject armor)
		{
			string[] keys = { "armorType", "career", "level", "block", "durability", "attackMin", "attackMax" };
			JObject item = (JObject)items.FirstOrDefault(i => keys.All(k => i["armor"][k].ToString() == armor[k]?.ToString()));
			if (item == null)
				throw new Refused("unknown_item");
			return item;
		}

		/// <summary>
		/// The abilities' places are the client's; their amounts are the server's.
		/// </summary>
		static void Equip(Member m, JObject request)
		{
			foreach (JToken sent in request["abilities"] as JArray ?? new JArray())
			{
				JToken owned = m.knight["abilities"].FirstOrDefault(a => (string)a["name"] == (string)sent["name"]);
				if (owned != null)
					owned["position"] = sent["position"];
			}
		}

		static object Tab(string name, object items)
		{
			return new { name, description = "", imageUrl = "", items };
		}

		static JArray Titles(Member m)
		{
			int wins = (int)m.profile["sync"]["friends"]["wins"];
			JArray titles = JArray.FromObject(new[]
			{
				new { name = "Squire", amount = 0, bonus = 1, rarity = 0 },
				new { name = "Jouster", amount = 0, bonus = 2, rarity = 1 },
				new { name = "Champion", amount = 10, bonus = 5, rarity = 2 },
			}.Select(t => new { t.name, caption = t.name, icon = "", t.amount, currentAmount = wins, t.bonus, statBonus = new { crit = 0, attack = 100 + t.bonus, hp = 100, armor = 100 }, description = t.name, lockedDescription = "Win " + t.amount + " duels", t.rarity, isAccessible = wins >= t.amount, isUsed = (string)(m.profile["title"] as JObject)?["name"] == t.name }));
			return titles;
		}

		bool IsFriend(Member m, Member other)
		{
			return m.profile["sync"]["friends"]["friends"].Any(f => (long)f["memberNo"] == other.memberNo);
		}

		static object Entry(Member o, bool canInvite)
		{
			return new { o.name, o.memberNo, o.level, career = o.knight["career"], league = 1, face = o.knight["face"], hair = o.knight["hair"], isOnline = o.connections > 0, canInvite };
		}

		static object Stats(Member o)
		{
			JToken friends = o.profile["sync"]["friends"];
			return new { knight = o.knight, attributes = o.profile["sync"]["stats"], title = (string)(o.profile["title"] as JObject)?["name"] ?? "", wins = friends["wins"], loses = friends["loses"], campaignStars = 0, ratingPVP = o.knight["rating"], league = "1" };
		}

		object Ranking(Member m)
		{
			List<Member> ranking = members.Values.OrderByDescending(o => (int)o.knight["rating"]).ToList();
			int position = ranking.IndexOf(m);
			Func<Member, object> row = o => new { o.name, o.level, rating = o.knight["rating"], o.country, career = o.knight["career"], rank = o.knight["rank"] };
			return new { top = new object[0], upper = ranking.Take(position).Reverse().Select(row), below = ranking.Skip(position + 1).Select(row), rating = m.knight["rating"], m.level, position = position + 1, rank = m.knight["rank"], m.country, career = m.knight["career"] };
		}

		/// <summary>
		/// The stars of a campaign battle are kept as the profile lists them: one "3,0,2" string a stage.
		/// </summary>
		object CampaignReport(Member m, int rivalLevel, string result, JObject report)
		{
			JObject campaign = (JObject)m.profile["sync"]["campaign"];
			int stage = (int)report["tournamentLevel"];
			int part = (int)report["currentOpponent"];
			JArray stars = (JArray)campaign["stars"];
			while (stars.Count < stage)
				stars.Add("");
			List<string> parts = ((string)stars[stage - 1]).Split(',').ToList();
			while (parts.Count <= part)
				parts.Add("0");
			if (result == "WON")
				parts[part] = Math.Max(int.Parse(parts[part] == "" ? "0" : parts[part]), (int)report["stars"]).ToString();
			stars[stage - 1] = string.Join(",", parts.Select(p => p == "" ? "0" : p));
			// The client's tournaments have five rivals, three in tournament 2 while its masters' tutorials are on
			// (Tournament.InitRivalsArray); winning the last opens the next castle.
			if (result == "WON" && part == (stage == 2 ? 3 : 5) - 1)
				campaign["level"] = Math.Max((int)campaign["level"], stage);
			JObject finish = Reward(m, result == "WON", report["usedAbilities"] as JArray, 10 * rivalLevel, false);
			finish["result"] = result;
			return finish;
		}

		/// <summary>
		/// A battle costs a stamina point, pays gold and experience (more for a win), moves the duel
		/// rating, and the first one of a day brings the daily prize.
		/// </summary>
		JObject Reward(Member m, bool won, JArray spent, int gold, bool pvp)
		{
			JObject p = m.profile;
			int oldGold = (int)p["gold"], oldCrystals = (int)p["crystals"], oldRating = (int)m.knight["rating"], oldExperience = (int)p["experience"]["current"];
			JObject stamina = (JObject)p[pvp ? "staminaPvp" : "staminaPve"];
			stamina["used"] = Math.Min((int)stamina["used"] + 1, (int)stamina["endurance"]);
			foreach (JToken ability in spent ?? new JArray())
			{
				JToken owned = m.knight["abilities"].FirstOrDefault(a => (string)a["name"] == (string)ability["name"]);
				if (owned != null)
					owned["amount"] = Math.Max(0, (int)owned["amount"] - 1);
			}
			m.Earn(won ? gold : gold / 5, 0);
			p["experience"]["current"] = oldExperience + (won ? 10 : 2);
			if (pvp)
			{
				m.knight["rating"] = oldRating + (won ? 10 : -5);
				JToken friends = p["sync"]["friends"];
				friends[won ? "wins" : "loses"] = (int)friends[won ? "wins" : "loses"] + 1;
			}
			int[] prizeGold = { 100, 200, 300, 400, 500 }, prizeCrystals = { 0, 0, 1, 0, 2 };
			string today = DateTime.Now.ToString("yyyy-MM-dd");
			bool daily = m.dailyPrizeDay != today;
			int day = m.dailyPrizeCount % prizeGold.Length;
			if (daily)
			{
				m.dailyPrizeDay = today;
				m.dailyPrizeCount++;
				m.Earn(prizeGold[day], prizeCrystals[day]);
			}
			return JObject.FromObject(new
			{
				result = won ? "WON" : "LOSE", oldRating, newRating = m.knight["rating"], oldExperience, newExperience = p["experience"]["current"],
				oldGold, newGold = p["gold"], oldCrystals, newCrystals = p["crystals"], oldLevel = m.level, newLevel = m.level,
				bonus = new { gold = prizeGold, crystals = prizeCrystals, hasDailyPrize = daily, currentDay = day },
				tournamentFinished = false, newMagicSlot = false, additionalGold = 0, additionalMagic = 0, additionalHp = 0, goldBoost = 0,
				reward = new { gold = (int)p["gold"] - oldGold, crystals = (int)p["crystals"] - oldCrystals }, roundLog = "", gainedAbility = new { },
			});
		}

		/// <summary>
		/// An opponent of 0 is a bot of the player's level; any other is that member's knight. The
		/// result goes to both players' histories when the battle finishes.
		/// </summary>
		object OfflineBattle(Member m, long opponentId)
		{
			m.lastOpponent = opponentId;
			object rival = opponentId == 0
				? JObject.FromObject(new { id = 0, memberNo = 0, name = "Bot", rank = "Knight", career = "normal", hp = 90, level = m.level, maxAbilities = 1, armors = new object[0], abilities = new object[0], isBot = true, amulets = new string[0] })
				: FindByNo(opponentId).knight;
			return new { uniqueId = Guid.NewGuid().ToString(), player = m.knight, rival, background = new { career = "normal", weather = new { } } };
		}

		JObject DuelFinish(Member m, bool won, JArray spent)
		{
			JObject result = Reward(m, won, spent, 50, true);
			Member rival = m.lastOpponent == 0 ? null : FindByNo(m.lastOpponent);
			long id = m.onlineResults.Count + m.offlineResults.Count + 1;
			JObject daily = (JObject)m.profile["sync"]["league"]["dailyTournament"];
			if (m.lastTournament == (long)daily["tournament"]["id"] && DateTime.Now >= dailyEnd && m.dailyRewarded != dailyEnd)
			{
				m.dailyRewarded = dailyEnd;
				m.Earn((int)daily["description"]["prizes"][0]["gold"], (int)daily["description"]["prizes"][0]["crystals"]);
				result["tournamentFinished"] = true;
			}
			m.onlineResults.Add(JObject.FromObject(new { result, opponent = rival?.knight, battleRecordId = id, handled = true, memberNo = m.lastOpponent, playerId = rival?.uniqueId ?? "", tournamentId = 1 }));
			if (rival != null)
				rival.offlineResults.Add(JObject.FromObject(new { result = new { result = won ? "LOSE" : "WON", bonus = new { } }, opponent = m.knight, battleRecordId = id, handled = false, m.memberNo, playerId = m.uniqueId, tournamentId = 1 }));
			return result;
		}

		object Gatcha(Member m, int armorType)
		{
			JObject info = (JObject)m.profile["gatchaInfo"];
			if ((int)info["nextTimeFree"] > 0 && !m.Pay((int)info["gatchaPrice"]["gold"], (int)info["gatchaPrice"]["crystals"]))
				throw new Refused("not_enough_money");
			int[] parts = armorType == 1 ? new[] { 5 } : new[] { 3, 0, 1, 2, 4 };
			int playing = (int)info["playingCount"];
			JObject item = m.Item(parts[playing % parts.Length], m.level + 1);
			info["playingCount"] = playing + 1;
			info["nextTimeFree"] = 24 * 60;
			m.inventory.Add(item);
			return new { item, playerProfile = m.profile };
		}
	}
}
