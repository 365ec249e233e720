// Stands in for the game's match server on localhost: string chunks, the client's ["NAME", data] in and "NAME##json" out; it pairs two players or plays a bot's side.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	/// <summary>
	/// A CONFIGURE that names an opponent waits for that member's CONFIGURE naming this one back;
	/// from then on each message goes to the other player. One that names none gets a bot: the
	/// client's own AI rides it, and the server only answers what the bot's side would send. A
	/// battle is over at the round in which a HIT dismounted a knight: the R_FINISH that both
	/// players wait for then carries the result. The knights are the lobby's.
	/// </summary>
	public class MatchServer : ChunkServer
	{
		class Player
		{
			public Stream stream;
			public long memberNo;
			public string opponentId;
			public JObject knight;
			public Player peer;
			public bool bot;
			public bool won;
			public bool lost;
			public bool finished;
		}

		const string version = "1.1";

		LobbyServer lobby;
		List<Player> waiting = new List<Player>();

		public MatchServer(LobbyServer lobby, int port = 0) : base(port)
		{
			this.lobby = lobby;
		}

		protected override void Serve(Stream stream)
		{
			Player player = new Player { stream = stream };
			try
			{
				while (true)
				{
					JArray message = JArray.Parse(Receive(stream));
					lock (waiting)
						Handle(player, (string)message[0], message[1] as JObject ?? new JObject());
				}
			}
			catch (Exception e) when (e is IOException || e is ObjectDisposedException)
			{
			}
			catch (Exception e)
			{
				Console.Error.WriteLine("[match] " + e);
			}
			lock (waiting)
				Leave(player);
		}

		void Handle(Player p, string name, JObject data)
		{
			if (name != "MOVE" && name != "PING" && name != "CONFIGURE")
				Console.WriteLine("[match] " + p.memberNo + " " + name);
			switch (name)
			{
			case "PING":
				return;
			case "CONFIGURE":
				Configure(p, data);
				return;
			case "READY":
				if (p.bot)
					data["abilities"] = new JArray();
				data["background"] = data["next_career_bg"] = "normal_player";
				data["weatherType"] = 3;
				data["weatherStrength"] = data["weatherDirection"] = 0;
				break;
			case "HIT":
				// Each player sees its own knight on the left, so a hit's side is turned for the other.
				if ((bool)data["calc"]["knightDismounted"])
				{
					if ((bool)data["left"])
						p.won = true;
					else
						p.lost = true;
				}
				data["left"] = !(bool)data["left"];
				break;
			case "R_FINISH":
				p.finished = true;
				if (p.peer == null || p.peer.finished)
				{
					Finish(p);
					Finish(p.peer);
				}
				return;
			}
			if (p.peer != null)
			{
				Send(p.peer, name, data);
				if (name == "DECLINE")
					p.peer = p.peer.peer = null;
			}
			else if (p.bot && (name == "READY" || name == "STARTING" || name == "R_START"))
				Send(p, name, name == "READY" ? data : new JObject());
			else if (p.bot && name == "REMATCH")
				Send(p, "LEAVE", new JObject());
		}

		void Configure(Player p, JObject data)
		{
			waiting.Remove(p);
			p.memberNo = long.Parse((string)data["memberNo"]);
			p.opponentId = (string)data["opponentId"] ?? "";
			Console.WriteLine("[match] " + p.memberNo + " CONFIGURE " + p.opponentId);
			p.knight = lobby.Knight(p.memberNo);
			p.peer = null;
			p.won = p.lost = p.finished = false;
			p.bot = p.opponentId == "" || p.opponentId == "0";
			if (p.bot)
			{
				JObject bot = (JObject)p.knight.DeepClone();
				bot["id"] = bot["memberNo"] = 0;
				bot["name"] = "Bot";
				bot["isBot"] = true;
				bot["abilities"] = new JArray();
				bot["amulets"] = new JArray();
				Send(p, "CONFIGURE", new JObject { ["version"] = version, ["player"] = p.knight, ["opponent"] = bot });
				return;
			}
			Player other = waiting.FirstOrDefault(o => o.memberNo.ToString() == p.opponentId && o.opponentId == p.memberNo.ToString());
			if (other == null)
			{
				waiting.Add(p);
				return;
			}
			waiting.Remove(other);
			p.peer = other;
			other.peer = p;
			Send(p, "CONFIGURE", new JObject { ["version"] = version, ["player"] = p.knight, ["opponent"] = other.knight });
			Send(other, "CONFIGURE", new JObject { ["version"] = version, ["player"] = other.knight, ["opponent"] = p.knight });
		}

		/// <summary>
		/// The round's end; once a knight is down, a RoundFinishResult that says how the battle went.
		/// </summary>
		void Finish(Player p)
		{
			if (p == null)
				return;
			p.finished = false;
			bool lost = p.lost || p.peer != null && p.peer.won;
			JObject result = new JObject();
			if (p.won || lost)
				result["result"] = p.won && lost ? "DRAW" : p.won ? "WON" : "LOSE";
			Send(p, "R_FINISH", result);
		}

		/// <summary>
		/// A player gone after the battle has left the rematch offer; one gone during it ends the
		/// other's connection too.
		/// </summary>
		void Leave(Player p)
		{
			waiting.Remove(p);
			Player other = p.peer;
			if (other == null)
				return;
			other.peer = null;
			if (other.won || other.lost || p.won)
				Send(other, "LEAVE", new JObject());
			else
				other.stream.Close();
		}

		static void Send(Player p, string name, JObject data)
		{
			Send(p.stream, name + "##" + data.ToString(Formatting.None));
		}
	}
}
