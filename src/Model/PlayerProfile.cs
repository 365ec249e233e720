/*
 * Holds the client-side view of the player's server profile: plain fields filled by JSON decoding,
 * plus a RecievedData block whose parts are merged across updates. Sync fills the parts missing
 * from new data with those of an earlier profile. It then writes campaign stars into the shared
 * per-member Player, repairs ability positions, restarts gacha and stamina timers and merges new
 * prizes. All profiles share one static Player per member number and one static ability list, so
 * profiles built one after another see each other's changes. Price compares balances and offers
 * the shop when money is short.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Model.Effects;
using Model;
using static Model.Abilities;
using static Lobby;

namespace Model {
	public class PlayerProfile {
		public string name;
		public Title title;
		/// <summary>
		/// maxGold starts at 1, so isMaxGold is true for any gold of 1 or more until a decoded cap
		/// replaces it.
		/// </summary>
		public int gold, maxGold = 1;
		public int crystals;
		public Experience experience = new Experience();
		public GatchaInfo gatchaInfo = new GatchaInfo();
		public Reward gatchaPrice = new Reward();
		public Stamina staminaPvp;
		public Stamina staminaPve;
		public bool premium;
		

		/// <summary>
		/// Loaded from the Player cache on the first ShowEventNotification; SaveEventNotice needs
		/// that load to have happened.
		/// </summary>
		private EventIds gameEventIds;
		private Prizes prizeIds;
		/// <summary>
		/// Last friend count seen by the friends getter, used to notice when the list changes.
		/// </summary>
		private int friendsCount = 0;
		
		public class Attributes {
			public int attackMin;
			public int attackMax;
			public int armor;
			public int hp;
			public int armorSet;
			public int durability;
			public int crit;
			public Knight.Bonus setBonus = new Knight.Bonus();
			public int nextAbilityLevel;
		}
		
		public class Events {
			public List<GameEvent> events;
			public Notification notice;
			public Notification banner;

			public class Notification {
				public string imageUrl;
				public bool showTimer;
				public string action;
				public long remainTime;
			}

			public class GameEvent {
				public enum Place {
					MainMenu,
					MoneyShop,
					Profile,
					Campaign,
					Duel,
					Tournament,
					Login
				}
				public string id;
				public string url;
				public string text;
				public Place place;
				public string rewardId;
			}
		}

	
		public class Notifications {
			public List<NotificationParams> n = new List<NotificationParams>();
		}

		public class League {
			public Lobby.Tournament tournament;
			public Lobby.Tournament dailyTournament;
			public Lobby.Tournament countryTournament;
			public List<Prize> prizes;
		}
		public class Friends {
			public List<FriendInfo> friends = new List<FriendInfo>();
			public int rating;
			public int wins;
			public int loses;
			public Lobby.Tournament tournament;
			public Lobby.Reward reward;
			public List<string> inviteRewardsDescriptions;
			public Reward inviteReward;
			public List<Reward> inviteRewards;
			public int invited;

			/// <summary>
			/// Clearing reward after the dialog makes later calls do nothing until a new reward
			/// arrives.
			/// </summary>
			public void ShowRewardIfExist() {
				if (reward == null)
					return;

				DialogMessageBox dialog = DialogMessageBox.ShowRewardMessage(CD.Get.gameObject, Locale.T("friend_invite_reward"), 
				                                                             new Price(reward.gold, reward.crystals), 
				                                                             Locale.T("prize_reward_caption"));
				iTween.ScaleFrom(dialog.gameObject, new UnityEngine.Vector3(0.01f, 0.01f, 0.01f), 1);
				dialog.eventName = string.Empty;
				dialog.eventNameCancel = string.Empty;
				reward=null;
			}
		}

		public class RecievedData {
			public CampaignInfo campaign;
			public Friends friends;
			public Events events;
			public Notifications notifies;
			public Attributes stats;
			public Opponent knight;
			public League league;
			/// <summary>
			/// Set when Sync takes the campaign from an older profile. IsNeedUpdateCampaing reads
			/// and clears it, so it reports true once per such Sync.
			/// </summary>
			private bool capmaignUpdate = false;

			public bool IsNeedUpdateCampaing() {
				if (capmaignUpdate) {
					capmaignUpdate = false;
					return true;
				}
				return false;
			}

			/// <summary>
			/// Fills only the parts the new data lacks and keeps those freshly received. For
			/// example, data with stats but no knight keeps its stats and takes the earlier knight.
			/// notifies is not copied here.
			/// </summary>
			public void Sync(PlayerProfile player) {
				if (player == null)
					return;

				if (stats == null)
					stats = player.stats;
				if (events == null)
					events = player.events;
				if (campaign == null) {
					campaign = player.campaign;
					capmaignUpdate = true;
				}
				if (friends == null)
					friends = player.friends;
				if (knight == null)
					knight = player.knight;
				if (league == null)
					league = player.league;
			}
		}

		/// <summary>
		/// Binds to the shared Player at construction, which includes construction by JSON
		/// decoding.
		/// </summary>
		public PlayerProfile() {
			SetLocalSettings ();
		}
		
		public RecievedData sync = new RecievedData();
		
		/// <summary>
		/// The merge must run first so that campaign, knight and league exist for SyncCampaing,
		/// CheckAbilities and SyncPrizes. staminaPve and staminaPvp must already be non-null here.
		/// </summary>
		public void Sync(PlayerProfile player = null) {
			sync.Sync (player);

			SyncCampaing ();

			CheckAbilities ();
			gatchaInfo.InitNextTime ();
			staminaPve.ResetLocalUsage();
			staminaPvp.ResetLocalUsage();

			SyncPrizes ();
		}

		/// <summary>
		/// Opens one dialog per event that is at this place, has text and has an id not yet stored,
		/// pushing them in list order. Only the last dialog gets postAction, and the result says
		/// whether any dialog was opened. Events are read from CD.player, not from this instance.
		/// </summary>
		public bool ShowEventNotification(Events.GameEvent.Place place, Action postAction = null)
		{
			if (gameEventIds == null)
			{
				gameEventIds = personalSettings.GetCachedEventsIds();

				if (gameEventIds == null || gameEventIds.ids == null)
					gameEventIds = new EventIds();
			}

			if (CD.player.events == null || CD.player.events.events == null)
				return false;

			ControlDialogEventNotification lastControlDialogEventNotification = null;
			foreach (Events.GameEvent gameEvent in CD.player.events.events)
			{
				// Find returns null when no stored id matches, so a non-null result means this
				// event was already acknowledged.
				if (gameEventIds.ids.Find(id => id == gameEvent.id) != null)
					continue;

				if (gameEvent.place != place)
					continue;

				if (string.IsNullOrEmpty(gameEvent.text))
					continue;

				UnityEngine.GameObject dialog = (UnityEngine.GameObject)UnityEngine.Resources.Load("Gui/Dialogs/DialogEventNotice");
				ControlDialogEventNotification curControl = ((UnityEngine.GameObject)UnityEngine.Object.Instantiate(dialog)).GetComponent<ControlDialogEventNotification>();
				curControl.transform.parent = CD.Get.transform;
				curControl.handler = CD.Get.gameObject;
				curControl.Init(gameEvent);

				CD.serverGame.PushDialog(curControl, true, true);

				lastControlDialogEventNotification = curControl;
			}

			if (lastControlDialogEventNotification != null)
			{
				lastControlDialogEventNotification.postAction = postAction;
				return true;
			}

			return false;
		}

		/// <summary>
		/// Adds the id to the list loaded by ShowEventNotification and saves the whole list.
		/// </summary>
		public void SaveEventNotice(string id)
		{
			gameEventIds.ids.Add(id);
			personalSettings.SaveEventsIds(gameEventIds);
		}

		public Opponent knight {
			get {
				return sync.knight;
			}
		}

		public League league {
			get {
				return sync.league;
			}
		}

		/// <summary>
		/// CanShow records each prize as it is shown, so a prize appears only once for this Prizes
		/// instance even across calls. prizeIds stays null until the first Sync.
		/// </summary>
		public bool ShowPrizes()
		{
			if (prizeIds == null)
				return false;

			bool result = false;
			foreach (var prize in prizeIds.prizes)
			{
				if (prizeIds.CanShow(prize))
				{
					result = true;
					CD.serverGame.ShowPrize(prize);
				}
			}

			return result;
		}

		/// <summary>
		/// Moves valid, non-null prizes from the league data into the cached list, then empties the
		/// league list so a later Sync does not add them again. It saves only when the count
		/// changed. For example, a cache of 2 and league data [p1, null, invalid] leave a cache of
		/// 3 and cause one save.
		/// </summary>
		private void SyncPrizes()
		{
			if (prizeIds == null)
			{
				prizeIds = personalSettings.GetCachedPrizesIds();

				if (prizeIds == null || prizeIds.prizes == null)
					prizeIds = new Prizes();
			}

			List<Prize> prizes = league.prizes;

			if (prizes == null)
			{
				return;
			}

			int prizeCountCache = prizeIds.prizes.Count;

			foreach (var prize in prizes)
			{
				if (prize == null)
				{
					continue;
				}

				if(!prize.isValid())
					continue;

				prizeIds.prizes.Add(prize);
			}

			prizes.Clear();

			if (prizeIds.prizes.Count != prizeCountCache)
				personalSettings.SavePrizesIds(prizeIds);
		}

		/// <summary>
		/// Drops the prize from both the cached list and the shown set and then saves; an unknown
		/// id does nothing.
		/// </summary>
		public void RemovePrize(long id)
		{
			var prize = prizeIds.prizes.Find(f => f.givenPrizeId == id);
			if(prize != null)
			{
				prizeIds.prizes.Remove(prize);
				prizeIds.Remove(prize);
				personalSettings.SavePrizesIds (prizeIds);
			}
		}

		public Attributes stats {
			get {
				return sync.stats;
			}
		}
		
		/// <summary>
		/// Only when the friend count differs from the last one seen does the getter show and clear
		/// a pending reward, so reading it can open a dialog. With friendsCount starting at 0, a
		/// first read with 3 friends does so, a second read with 3 does not, and an empty list
		/// never does.
		/// </summary>
		public Friends friends {
			get {
				Friends friends = sync.friends;
				if (friends.friends.Count != friendsCount) {
					friendsCount = friends.friends.Count;
					List<string> invitedFriends = new List<string>();
					foreach(FriendInfo info in friends.friends)
						invitedFriends.Add(info.memberNo.ToString());

					if(friends.reward != null) {
						DialogMessageBox dialog = DialogMessageBox.ShowRewardMessage(CD.Get.gameObject, Locale.T("friend_invite_reward"), 
						                                                             new Price(friends.reward.gold, friends.reward.crystals), 
						                                                             Locale.T("prize_reward_caption"));
						dialog.eventName = string.Empty;
						dialog.eventNameCancel = string.Empty;
						friends.reward=null;
					}
				}
				return friends;	
			}
		}

		/// <summary>
		/// Re-applies campaign stars to the Player, once, after a Sync that took the campaign from
		/// an older profile.
		/// </summary>
		public CampaignInfo campaign {
			get {
				if (sync.IsNeedUpdateCampaing()) {
					SyncCampaing ();
				}
				return sync.campaign;
			}
		}

		/// <summary>
		/// Each entry in campaignInfo.stars is one stage, given as comma-separated star counts per battle.
		/// For example "3,0,2" sets stage 1 parts 0..2 to 3, 0 and 2 stars, and marks parts 0 and 2
		/// as won. Text that does not parse counts as 0.
		/// </summary>
		private void SyncCampaing() {
			CampaignInfo campaignInfo = sync.campaign;
			if ( campaignInfo == null)
				return;

			int stage = 1;
			foreach (string map in campaignInfo.stars)
			{
				int part = 0;
				string[] mapresults = map.Split(',');
				foreach (string battleInfo in mapresults)
				{
					int stars = 0;
					int.TryParse(battleInfo, out stars);
					personalSettings.SetBattleStars(stage, part, stars);
					if (stars != 0)
						personalSettings.SetBattleWin(stage, part);

					part++;
				}

				stage++;
			}
			
			// After the loop, stage is one past the last stage string; with two strings it is 3,
			// whose won index is reset to -1. Stage 1 battle 0 always gets 3 stars, and the
			// campaign level can only raise the won tournament.
			personalSettings.SetBattleWin(stage, -1);
			personalSettings.SetBattleStars(1, 0, 3);
			personalSettings.WinTournament(campaignInfo.level);
		}
		
		public Events events {
			get {
				return sync.events;
			}
		}
		
		public Notifications notifications {
			get {
				return sync.notifies;
			}
		}
		
		/// <summary>
		/// Static, so every profile shares one ability list. SyncAbilities adds entries to it and
		/// matches existing ones by name.
		/// </summary>
		private static List<Ability> playerAbilities = new List<Ability>();
		
		/// <summary>
		/// Returns a new list sorted by position, but its elements are the shared objects, so
		/// changes made to them reach playerAbilities.
		/// </summary>
		public List<Ability> abilities {
			get {
				List<Ability> abilities = new List<Ability>(playerAbilities);
				abilities.Sort((x, y) => x.position - y.position);
				return abilities;
			}
		}
		
		/// <summary>
		/// For two abilities on the same position below knight.maxAbilities, the second one met
		/// moves to the inventory index. For example, with A and B both at 0, B moves when A is
		/// compared with it, and A then stays because the positions differ. Afterwards amounts are
		/// copied from the knight without touching positions.
		/// </summary>
		public void CheckAbilities() {
			List<Ability> abilities = this.abilities;
			foreach (Ability ab in abilities) {
				foreach (Ability ab2 in abilities) {
					if (ab != ab2 && ab.position == ab2.position && ab.position < knight.maxAbilities) {
						UnityEngine.Debug.LogError("Abilit has the same position " + ab.name + " pos " + ab.position + " " + ab2.name + " pos " + ab2.position);
						ab2.position = Abilities.Position.InventoryIndex;
					}
				}
			}
			SyncAbilities(false);
		}
		
		/// <summary>
		/// Unknown names are added with the knight's amount and position. Known names take the
		/// amount, and take the position only when withPostion is true.
		/// </summary>
		public void SyncAbilities(bool withPostion = true) {
			foreach(Ability slot in knight.abilities) {
				
				Ability ability = playerAbilities.Find(delegate(Ability b) {
					return b.name == slot.name;
				});
				if (ability == null) {
					ability = new Ability(slot.name, slot.amount, slot.position);
					playerAbilities.Add(ability);
				} else {
					ability.amount = slot.amount;
					if (withPostion)
						ability.position = slot.position;
				}
			}
		}
	
		/// <summary>
		/// Copies amounts in the other direction, into the knight's slots, raising negatives to 0.
		/// Names missing from abilities keep their amounts.
		/// </summary>
		public void SyncAbilities(Abilities abilities) {
			foreach(Ability slot in knight.abilities) {
				Ability ability = abilities.GetAbility(slot.name);
				if (ability != null) {
					slot.amount = Math.Max(0, ability.amount);
				}
			}
		}
		
		public string career {
			get {
				return knight.career;
			}
		}
		
		public int maxAbilities {
			get {
				return knight.maxAbilities;
			}
		}
		
		public Knight GetKnight () {
			return knight.GetKnight();
		}

		public bool isMaxGold
		{
			get
			{
				return gold >= maxGold;
			}
		}

		private static Player sharedPersonalSettings = null;

		/// <summary>
		/// Without CD, it sets up a fresh slot-0 Player. Otherwise it keeps the shared Player while
		/// the member number matches, and saves the old one before opening a slot for a different
		/// member.
		/// </summary>
		public void SetLocalSettings()
		{
			if (CD.Get == null)
			{
				UnityEngine.Debug.LogWarning ("CD not initialized");
				sharedPersonalSettings = new Player(0L);
			}
			else if (sharedPersonalSettings == null || sharedPersonalSettings.GetMemberNo() != CD.core.memberNo) {
				if (sharedPersonalSettings != null)
					sharedPersonalSettings.Save();

				sharedPersonalSettings = new Player(CD.core.memberNo);
			}

			_personalSettings = sharedPersonalSettings;
		}

		protected Player _personalSettings;
		public Player personalSettings
		{
			get
			{
				return _personalSettings;
			}
		}
	}

	/// <summary>
	/// Read-only pair of gold and crystals; zero is a shared empty price.
	/// </summary>
	public class Price {

		private int _gold;
		private int _crystals;
		public static readonly Price zero = new Price(0, 0);

		public Price(int gold, int crystals) {
			_gold = gold;
			_crystals = crystals;
		}

		public int gold {
			get {
				return _gold;
			}
		}

		public int crystals {
			get {
				return _crystals;
			}
		}

		public static bool enoughGold(PlayerProfile player, Price price) {
			return player.gold >= price.gold;
		}

		public static bool enoughCrystals(PlayerProfile player, Price price) {
			return player.crystals >= price.crystals;
		}

		/// <summary>
		/// Crystals are checked first, so when both are short only the crystal message appears, and
		/// the Gold tab is saved with 1 for crystals or 0 for gold. It returns false after opening
		/// a confirmation that raises "ShowGoldShop" at depth zCoord; true means no dialog was
		/// opened.
		/// </summary>
		public static bool checkEnoughMoney(Price playerMoney, Price itemPrice, float zCoord = -65)
		{
			System.Action<TopMenuMODE, int> saveTabFunction = DialogServerShopModal.SaveTab;

			string message = string.Empty;
			bool enoughGold = playerMoney.gold >= itemPrice.gold;
			bool enoughCrystals = playerMoney.crystals >= itemPrice.crystals;
			if (!enoughCrystals)
			{
				message = Locale.T("shop__not_enough_rubys_would_you_like_to_buy_rubys");
				saveTabFunction.Invoke(TopMenuMODE.Gold, 1);
			}
			else if (!enoughGold)
			{
				message = Locale.T("magic_shop__not_enough_gold_would_you_like_to_buy_gold");
				saveTabFunction.Invoke(TopMenuMODE.Gold, 0);
			}

			if (!string.IsNullOrEmpty(message)) {
				DialogMessageBox dialog = DialogMessageBox.ShowConfirmation(CD.Get.gameObject, message);
				dialog.eventName = "ShowGoldShop";
				dialog.eventNameCancel = string.Empty;
				UnityEngine.Debug.LogWarning("FIX DIRTY HACK FOR SHOWING THIS WINDOW OVER OTHERS");
				dialog.transform.localPosition = new UnityEngine.Vector3(dialog.transform.localPosition.x, dialog.transform.localPosition.y, zCoord);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Check if player has enough money to buy item
		/// If not - show dialog with offer to buy gold or rubys
		/// </summary>
		public static bool checkEnoughMoney(PlayerProfile player, Price price, float zCoord = -65)
		{
			// Wraps the profile's current balance in a Price and uses the overload above.
			return checkEnoughMoney(new Price(player.gold, player.crystals), price, zCoord);
		}

	}


}
