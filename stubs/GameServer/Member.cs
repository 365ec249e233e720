// Stands in for the lobby server's record of one player: the profile it sends, the armour shop and inventory, quests, friends' invitations, battle results and stamina coming back.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public class Member
	{
		static readonly string[] armorNames = { "Shield", "Legs", "Chest", "Helm", "Shoulder", "Lance", "Horse" };
		// The client's campaign map has this many tournaments (Tournament.NumberOfTournaments) and reads a reward and a title for each.
		const int tournaments = 60;
		public static readonly Dictionary<string, string[]> abilities = new Dictionary<string, string[]>
		{
			{ "normal_player", new[] { "Gallop", "MagicShield", "Disarm", "ArmorBreaking" } },
			{ "paropank", new[] { "RepairAll", "Magnet", "ExplodeLance", "LaserTarget" } },
			{ "warlock", new[] { "Steal", "Ghost", "HeavyShield", "TimeRevert" } },
			{ "alchemist", new[] { "LargeShield", "LongLance", "StoneArmor", "FlashBomb" } },
			{ "samurai", new[] { "FastLance", "NoMagic", "Samurai", "Kamikaze" } },
			{ "ninja", new[] { "FakeLance", "Teleport", "HideMagic", "Invisible" } },
		};

		public string uniqueId;
		public long memberNo;
		public string country = "";
		public string mail;
		public string dailyPrizeDay;
		public int dailyPrizeCount;
		public int connections;
		public long lastOpponent;
		public long lastTournament;
		public DateTime dailyRewarded;
		public JObject profile;
		public JArray shop;
		public JArray inventory = new JArray();
		public JArray quests = new JArray();
		public JArray offlineResults = new JArray();
		public JArray onlineResults = new JArray();
		public JObject statistics = new JObject();
		public List<long> invitedBy = new List<long>();
		public List<long> invited = new List<long>();
		int nextQuest = 1;
		// When the next used point of each stamina comes back.
		Dictionary<string, DateTime> staminaBack = new Dictionary<string, DateTime>();

		public Member(string uniqueId, long memberNo)
		{
			this.uniqueId = uniqueId;
			this.memberNo = memberNo;
			JObject tournament = Tournament(1, "Duel league");
			profile = JObject.FromObject(new
			{
				name = "Incognito", title = (object)null, gold = 1000, maxGold = 100000, crystals = 10, premium = false,
				experience = new { current = 0, level = 1, total = 100 },
				gatchaInfo = new { gatchaPrice = new { gold = 0, crystals = 5 }, nextTimeFree = 0, playingCount = 0 },
				gatchaPrice = new { gold = 0, crystals = 5 },
				staminaPve = Stamina("stamina_pve"),
				staminaPvp = Stamina("stamina_pvp"),
				sync = new
				{
					campaign = new { rewards = Enumerable.Repeat(new { name = "", amount = 0, position = 0 }, tournaments), titles = Enumerable.Repeat(new { name = "" }, tournaments), level = 0, stars = new string[0] },
					friends = new { friends = new object[0], rating = 0, wins = 0, loses = 0, tournament = Tournament(2, "Friends league", new { topPosition = 1, gold = 300, crystals = 3 }), inviteRewardsDescriptions = new string[0], inviteReward = new { gold = 0, crystals = 0 }, inviteRewards = new object[0], invited = 0 },
					events = new { events = new object[0] },
					notifies = new { n = new object[0] },
					stats = new { },
					knight = new { id = memberNo, memberNo, name = "Incognito", rank = "Knight", career = "normal_player", hp = 100, damage = 0, rating = 1000, level = 1, maxAbilities = 1, armors = new object[0], abilities = new[] { new { name = "Gallop", amount = 1, position = 0 } }, isBot = false, amulets = new string[0], face = 0, hair = 0 },
					league = new { tournament, dailyTournament = Tournament(3, "Daily tournament", new { topPosition = 1, gold = 500, crystals = 5 }), prizes = new object[0] },
				},
			});
			// The friends' list starts with the player's own entry: the client counts a list of one as no friends.
			JObject self = FriendInfo(true);
			self["isPlayer"] = true;
			((JArray)profile["sync"]["friends"]["friends"]).Add(self);
			foreach (int type in new[] { 3, 0, 1, 2, 4, 5, 6 })
			{
				JObject item = Item(type, 1);
				item["isEquipped"] = true;
				inventory.Add(item);
			}
			// A better horse lies locked in the inventory: the second castle's first win shows it as its reward.
			JObject horse = Item(6, 2);
			horse["armor"]["locked"] = "Won in the second castle";
			inventory.Add(horse);
			shop = Shop();
			for (int i = 0; i < 3; i++)
				quests.Add(Quest());
			Refresh();
		}

		public JObject knight { get { return (JObject)profile["sync"]["knight"]; } }
		public int level { get { return (int)profile["experience"]["level"]; } }
		public string name { get { return (string)profile["name"]; } }

		static object Stamina(string product)
		{
			return new { endurance = 10, used = 0, restorationPeriod = 600, timeLeft = 0, refillProduct = new { productId = product, amount = 10, priceGold = 100, priceCrystals = 0, description = "", imageUrl = "" } };
		}

		static JObject Tournament(long id, string name, params object[] prizes)
		{
			return JObject.FromObject(new
			{
				tournament = new { id, start = "", end = "", tournamentDescriptionId = id },
				description = new { id, active = true, name, image = "", description = "", tournamentEndsInSec = 7 * 24 * 3600, league = 1, prizes, leagueInfos = new object[0] },
			});
		}

		/// <summary>
		/// An armour part of a level: blocks and lasts by its level, the lance hits.
		/// </summary>
		public JObject Item(int type, int level)
		{
			string career = (string)knight?["career"] ?? "normal_player";
			bool lance = armorNames[type] == "Lance";
			return JObject.FromObject(new
			{
				priceGold = 100 * level, priceCrystals = 0, isEquipped = false, name = armorNames[type] + " " + level, quality = 2,
				armor = new { armorType = type, armorSet = 0, career, level, block = lance ? 0 : 10 * level, durability = lance ? 0 : 20 * level, attackMin = lance ? 10 * level : 0, attackMax = lance ? 15 * level : 0, endurance = 0, hpBonus = 0, crit = 0, colorMode = 0, color = "", locked = "", materialName = career + "1_" + armorNames[type] },
			});
		}

		public JArray Shop()
		{
			return new JArray(new[] { 3, 0, 1, 2, 4, 5, 6 }.Select(type => Item(type, level + 1)));
		}

		public JObject Quest()
		{
			return JObject.FromObject(new { id = nextQuest, description = "Win " + (nextQuest + 2) + " battles", progressVal = 0, progressMax = nextQuest++ + 2, seen = false, active = true, abandoned = false, exchanged = false, exchangeCooldown = 0, imgUrl = "", prize = new { money = new { gold = 100, crystals = 1 } } });
		}

		/// <summary>
		/// The knight wears the equipped parts of the inventory; its stats are their sums. A used stamina
		/// point comes back a restoration period after it was used or after the one before it came back;
		/// the reminders say when the next one does.
		/// </summary>
		public void Refresh()
		{
			JArray reminders = new JArray();
			foreach (string name in new[] { "staminaPve", "staminaPvp" })
			{
				JObject stamina = (JObject)profile[name];
				int period = (int)stamina["restorationPeriod"];
				DateTime back = staminaBack.TryGetValue(name, out DateTime at) ? at : DateTime.Now.AddSeconds(period);
				for (; (int)stamina["used"] > 0 && back <= DateTime.Now; back = back.AddSeconds(period))
					stamina["used"] = (int)stamina["used"] - 1;
				if ((int)stamina["used"] == 0)
				{
					staminaBack.Remove(name);
					continue;
				}
				staminaBack[name] = back;
				reminders.Add(JObject.FromObject(new { notificationBody = "A " + (name == "staminaPve" ? "campaign" : "duel") + " stamina point is back", totalMins = (int)Math.Ceiling((back - DateTime.Now).TotalMinutes) }));
			}
			profile["sync"]["notifies"]["n"] = reminders;
			JArray armors = new JArray(inventory.Where(i => (bool)i["isEquipped"]).Select(i => i["armor"].DeepClone()));
			knight["armors"] = armors;
			knight["name"] = profile["name"];
			profile["sync"]["stats"] = JObject.FromObject(new
			{
				attackMin = armors.Sum(a => (int)a["attackMin"]), attackMax = armors.Sum(a => (int)a["attackMax"]),
				armor = armors.Sum(a => (int)a["block"]), hp = (int)knight["hp"], armorSet = 0,
				durability = armors.Sum(a => (int)a["durability"]), crit = 0, setBonus = new { crit = 0, attack = 100, hp = 100, armor = 100 }, nextAbilityLevel = 5,
			});
		}

		/// <summary>
		/// Takes a price; false, and nothing taken, when the player has not enough.
		/// </summary>
		public bool Pay(int gold, int crystals)
		{
			if ((int)profile["gold"] < gold || (int)profile["crystals"] < crystals)
				return false;
			profile["gold"] = (int)profile["gold"] - gold;
			profile["crystals"] = (int)profile["crystals"] - crystals;
			return true;
		}

		public void Earn(int gold, int crystals)
		{
			profile["gold"] = Math.Min((int)profile["gold"] + gold, (int)profile["maxGold"]);
			profile["crystals"] = (int)profile["crystals"] + crystals;
		}

		public JObject FriendInfo(bool online)
		{
			return JObject.FromObject(new { name, id = uniqueId, country, career = knight["career"], rank = knight["rank"], level, color = "", position = 0, rating = knight["rating"], wins = profile["sync"]["friends"]["wins"], loses = profile["sync"]["friends"]["loses"], memberNo, remainTime = 0, isPlayer = false, isOnline = online, readyToBattle = true, league = 1, face = knight["face"], hair = knight["hair"] });
		}

		public JObject PlayerInfo(int position)
		{
			return JObject.FromObject(new { name, memberNo, level, position, rating = knight["rating"], country, career = knight["career"], rank = knight["rank"], color = "" });
		}
	}
}
