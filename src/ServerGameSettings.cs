using UnityEngine;

/// Server game settings.
public class ServerGameSettings
{
	public ServerGameSettings ()
	{
	}
	
	/// Protocol that should be used as prefix for all requests (for switching between development and production server).
	public const string PROTOCOL = "https://";

	public const int DALROLIA_VERSION_CODE = 5;

	/// Name of the Production server host address.
	private static string SERVER_URL = "{0}";

	/// Socket host.
	private static string SOCKET_SERVER_URL = "localhost";
	/// Socket port.
	private static int SOCKET_SERVER_PORT = 10005;

	/// <summary>
	/// Every URL template is built on SERVER_URL, so placeholder {0} is always the server name and
	/// the getters must pass serverName first, then their own arguments as {1}, {2}, and so on.
	/// </summary>
	private static string DALROLIA_LOGIN_URL = SERVER_URL + "/dalrolia-login/{1}";
	private static string GET_MEMBER_NO_URL = SERVER_URL + "/get-member-no/{1}";
	
	// Login URL format -> example "http://localhost/login/{1}" where {1} == memberNo.
	private static string LOGIN_URL = SERVER_URL + "/login/{1}";
	private static string LOGIN_TEST_URL = SERVER_URL + "/login-disconnect/{1}";
	
	private static string PLAYER_URL = SERVER_URL + "/player-update/{1}";
	
	private static string NICK_UPDATE_URL = SERVER_URL + "/nick-update/{1}";
	/// <summary>
	/// The template has {3}, but getFaceUpdateUrl passes only two values after serverName, so
	/// string.Format throws a FormatException.
	/// </summary>
	private static string FACE_UPDATE_URL = SERVER_URL + "/face-update/{1}/{2}/{3}";
	
	// Armor URLs.
	private static string ARMOR_SHOP_URL = SERVER_URL + "/armor-shop/{1}";
	private static string ARMOR_BUY_URL = SERVER_URL + "/armor-buy/{1}";
	private static string ARMOR_SELL_URL = SERVER_URL + "/armor-sell/{1}";
	private static string ARMOR_EQUIP_URL = SERVER_URL + "/armor-equip/{1}";
	private static string ARMOR_RENT_URL = SERVER_URL + "/armor-rent/{1}";
	private static string ARMOR_BUY_OUT_URL = SERVER_URL + "/armor-buy-out/{1}";
	
	// Magic URLs.
	private static string MAGIC_SHOP_URL = SERVER_URL + "/magic-shop/{1}";
	private static string MAGIC_EQUIP_URL = SERVER_URL + "/magic-equip/{1}";
	/// <summary>
	/// Placeholders {1} to {3} are the unique ID, ability name and amount, for example
	/// "/magic-buy/ID/fire/2".
	/// </summary>
	private static string MAGIC_BUY_URL = SERVER_URL + "/magic-buy/{1}/{2}/{3}";
	
	// Buffs urls.
	private static string BUFF_BUY_URL = SERVER_URL + "/buff-buy/{1}/{2}/{3}";

	private static string BANK_SHOP_URL = SERVER_URL + "/bank-shop/{1}";
	private static string BUFF_SHOP_URL = SERVER_URL + "/buff-shop/{1}";
	private static string CAREER_SHOP_URL = SERVER_URL + "/career-shop/{1}";

	// Title URLs
	private static string TITLES_URL = SERVER_URL + "/titles/{1}";
	private static string TITLE_SELECT_URL = SERVER_URL + "/titles-select/{1}/{2}";

	// Friends urls.
	private static string FIND_FRIENDS_URL = SERVER_URL + "/find-friends/{1}/";
	private static string SYNC_FRIENDS_URL = SERVER_URL + "/sync-friends/{1}";
	private static string TOURNAMENT_FRIENDS_URL = SERVER_URL + "/tournament-friends/{1}";
	private static string INVITE_FRIEND_URL = SERVER_URL + "/invite-friend/{1}";
	private static string FRIEND_INFO_URL = SERVER_URL + "/friend-info/{1}/{2}";
	private static string ACCEPT_FRIEND_INVITATION_URL = SERVER_URL + "/accept-friend-invitation/{1}/{2}";
	private static string PENDING_FRIEND_INVITATIONS_URL = SERVER_URL + "/pending-friend-invitations/{1}";
	private static string LOAD_FRIENDS_URL = SERVER_URL + "/load-friends/{1}";

	/// <summary>
	/// Placeholders are the unique ID, rival level and result string, in that order.
	/// </summary>
	private static string CAMPAIN_RESULT_URL = SERVER_URL + "/campaign-report/{1}/{2}/{3}";
	private static string TOURNAMENT_STATISTICS_URL = SERVER_URL + "/statistics/{1}/{2}";
	private static string GATCHA_URL = SERVER_URL + "/gatcha/{1}/{2}";
	private static string LINE_PRIZES = SERVER_URL + "/line-prizes/{1}/{2}";

	private static string OFFLINE_RESULTS_URL = SERVER_URL + "/offline-results/{1}";
	private static string REVENAGE_URL = SERVER_URL + "/report-revenage/{1}/{2}";

	private static string EVENT_REWARD_URL = SERVER_URL + "/event-reward/{1}/{2}";

	private static string STATISTICS_URL = SERVER_URL + "/personal-statistics/{1}/{2}";

	private static string QUESTS_URL = SERVER_URL + "/quests/{1}";
	private static string QUESTS_MARK_SEEN_URL = SERVER_URL + "/quests-mark-seen/{1}";
	private static string QUEST_ABANDON_URL = SERVER_URL + "/quest-abandon/{1}/{2}";
	
	// Email registration url
	private static string REGISRATION_EMAIL_URL = SERVER_URL + "/mail-register/{1}";

	// Email recovery url
	private static string RECOVERY_EMAIL_URL = SERVER_URL + "/mail-recovery-request/{1}";

	// Advertisement reward url
	private static string ADS_REWARD_URL = SERVER_URL + "/advertisement-reward/{1}";

	/// <summary>
	/// Unlike most getters, this one takes memberNo as a string and puts it after the unique ID.
	/// </summary>
	private static string LINE_COIN_BALANCE_URL = SERVER_URL + "/coin-balance-android/{1}/{2}";
	/// <summary>
	/// Both receipt templates resolve to the same path, so getReceiptBuyUrl and getNewReceiptBuyUrl
	/// return identical strings.
	/// </summary>
	private static string NEW_RECEIPT_BUY_URL = SERVER_URL + "/receipt-buy-android/{1}";
	private static string RECEIPT_BUY_URL = SERVER_URL + "/receipt-buy-android/{1}";


	/// The domain name used to communicate with the server.
	protected static string cachedServerName = null;
	
	public static string uniqueId
	{	
		get {
			if (_uniqueId == null) {
				// The ID is fetched once and cached until ResetUnigueId clears it, so every URL
				// built in between carries the same ID.
				_uniqueId = CD.GetUniqueID ();
			}
			return _uniqueId;
		}
	}
	
	public static void ResetUnigueId ()
	{
		Log.Warning ("Reset UnigueId");
		// Clearing the cache makes the next uniqueId read call CD.GetUniqueID again.
		_uniqueId = null;
	}

	private static string _uniqueId = null;
	
	/**
	 * Sets the domain name host to communicate with the server. 
	 * @param domainName - the host and port like "host:port"
	 */
	public static void SetDomainName (string domainName)
	{ 
		// Disable game crashes caused by reconnecting
		if (domainName == cachedServerName && !ServerSocketConnector.Get.isDisconnected ()) {
			Log.Error ("Already conected to domainName " + domainName);
			return;
		}

		// Runs after the equality check, so an empty name still returns early there if
		// cachedServerName is already null and the socket is connected.
		if (string.IsNullOrEmpty (domainName)) {
			Log.Error ("Set empty server domain name");
			cachedServerName = null;
			return;
		}
		
		string[] uriAndPort = domainName.Split (new string[] {":"}, System.StringSplitOptions.None);
		// Anything other than exactly one colon keeps the previous socket host and port, yet the
		// name is still cached and the connection is still rebuilt below.
		if (uriAndPort.Length != 2) {
			Log.Error ("Wrong server host format " + domainName);
		} else {
			SOCKET_SERVER_URL = uriAndPort [0];
			// If parsing fails, TryParse sets the port to 0 rather than leaving the old value.
			int.TryParse (uriAndPort [1], out SOCKET_SERVER_PORT);
		}
			
		cachedServerName = domainName;
		
		InitServerConnection ();
	}
	
	public static string getTournamentStatisticsUrl (long tournamentId)
	{
		return string.Format (TOURNAMENT_STATISTICS_URL, serverName, uniqueId, tournamentId);
	}
	
	public static string getStatisticsUrl (long memberNo)
	{
		return string.Format (STATISTICS_URL, serverName, uniqueId, memberNo);
	}
	
	public static string getInviteFriendUrl ()
	{
		return string.Format (INVITE_FRIEND_URL, serverName, uniqueId);
	}
	
	public static string getAcceptFriendInvitationUrl (long friendMemberNo)
	{
		return string.Format (ACCEPT_FRIEND_INVITATION_URL, serverName, uniqueId, friendMemberNo);
	}
		
	/**
	 * @returns url for dalrolia server login.
	 */
	public static string getDalroLiaLoginUrl ()
	{
		return string.Format (DALROLIA_LOGIN_URL, serverName, uniqueId);
	}

	/**
	 * @returns url for getting memberNo server.
	 */
	public static string getMemberNoUrl ()
	{
		return string.Format (GET_MEMBER_NO_URL, serverName, uniqueId);
	}

	/**
	 * @returns url for server login.
	 */
	public static string getLoginUrl (long memberNo)
	{
		// The login URLs put memberNo in {1} in place of the unique ID.
		return string.Format (LOGIN_URL, serverName, memberNo);
	}
	
	/**
	 * @returns url for server login test.
	 */
	public static string getLoginTestUrl (long memberNo)
	{
		return string.Format (LOGIN_TEST_URL, serverName, memberNo);
	}

	/**
	 * @returns url for server player update.
	 */
	public static string getPlayerUrl ()
	{
		return string.Format (PLAYER_URL, serverName, uniqueId);
	}
	
	/**
	 * @returns url for server to buy armor.
	 */
	public static string getArmorBuyUrl ()
	{
		return string.Format (ARMOR_BUY_URL, serverName, uniqueId);
	}
	
	/**
	 * @returns url for server to sell armor.
	 */
	public static string getArmorSellUrl ()
	{
		return string.Format (ARMOR_SELL_URL, serverName, uniqueId);
	}

	/**
	 * @returns url for server to equip armor.
	 */
	public static string getArmorEquipUrl ()
	{
		return string.Format (ARMOR_EQUIP_URL, serverName, uniqueId);
	}
	
	/**
	 * @returns url for server to rent armor.
	 */
	public static string getArmorRentUrl ()
	{
		return string.Format (ARMOR_RENT_URL, serverName, uniqueId);
	}
	
	/**
	 * @returns url for server to buy out armor.
	 */
	public static string getArmorBuyOutUrl ()
	{
		return string.Format (ARMOR_BUY_OUT_URL, serverName, uniqueId);
	}

	/**
	 * @returns url for server armor shop.
	 */
	public static string getArmorShopUrl ()
	{
		return string.Format (ARMOR_SHOP_URL, serverName, uniqueId);
	}
	
	/**
	 * @returns url for server magic shop.
	 */
	public static string getMagicShopUrl ()
	{
		return string.Format (MAGIC_SHOP_URL, serverName, uniqueId);
	}
	
	/**
	 * @returns url for server career shop.
	 */
	public static string getCareerShopUrl ()
	{
		return string.Format (CAREER_SHOP_URL, serverName, uniqueId);
	}

	/**
	 * @returns url for server to equip magic.
	 */
	public static string getMagicEquipUrl ()
	{
		return string.Format (MAGIC_EQUIP_URL, serverName, uniqueId);
	}
	
	/**
	 * @returns url for server to buy magic.
	 */
	public static string getMagicBuyUrl (string abilityName, int amount = 1)
	{
		return string.Format (MAGIC_BUY_URL, serverName, uniqueId, abilityName, amount);
	}
	
	public static string getAdsRewardUrl ()
	{
		return string.Format (ADS_REWARD_URL, serverName, uniqueId);
	}
	
	public static string getReceiptBuyUrl ()
	{
		return string.Format (RECEIPT_BUY_URL, serverName, uniqueId);
	}
	
	public static string getNewReceiptBuyUrl ()
	{
		return string.Format (NEW_RECEIPT_BUY_URL, serverName, uniqueId);
	}
		
	/**
	 * @returns url for server to buy buff.
	 */
	public static string getBuffBuyUrl (string productId, int amount)
	{
		return string.Format (BUFF_BUY_URL, serverName, uniqueId, productId, amount);
	}

	/**
	 * @returns url for server bank shop
	 */
	public static string getBankShopUrl ()
	{
		return string.Format (BANK_SHOP_URL, serverName, uniqueId);
	}
	
	/**
	 * @returns url for server buff shop
	 */
	public static string getBuffShopUrl ()
	{
		return string.Format (BUFF_SHOP_URL, serverName, uniqueId);
	}

	/**
	 * @returns url for server to update nick.
	 */
	public static string getNickUpdateUrl ()
	{
		return string.Format (NICK_UPDATE_URL, serverName, uniqueId);
	}
	
	/**
	 * @returns url for server to update gatcha.
	 */
	public static string getGatchaUrl (int armorType)
	{
		return string.Format (GATCHA_URL, serverName, uniqueId, armorType);
	}

	/**
	 * @returns url for server to update quests
	 */
	public static string getQuestsUrl ()
	{
		return string.Format (QUESTS_URL, serverName, uniqueId);
	}
	
	/**
	 * @returns url for server to mark all quests as seen 
	 */
	public static string getQuestsMarkSeenUrl ()
	{
		return string.Format (QUESTS_MARK_SEEN_URL, serverName, uniqueId);
	}
	
	/**
	 * @returns url for server to abandon quest
	 */
	public static string getQuestAbandonUrl (long id)
	{
		return string.Format (QUEST_ABANDON_URL, serverName, uniqueId, id);
	}

	/**
	 * @returns url for server to get prizes from queue
	 */
	public static string getLinePrizesUrl (string typeOfPrize)
	{
		return string.Format (LINE_PRIZES, serverName, uniqueId, typeOfPrize);
	}

	/**
	 * @returns url for send campain result
	 */
	public static string getCampainResultUrl (int rivalLevel, string result)
	{
		return string.Format (CAMPAIN_RESULT_URL, serverName, uniqueId, rivalLevel, result);
	}
	
	/**
	 * @returns url for get friend info
	 */
	public static string getFriendInfoUrl (string friendID)
	{
		return string.Format (FRIEND_INFO_URL, serverName, uniqueId, friendID);
	}

	/**
	 * @returns url for update avatar
	 */
	public static string getFaceUpdateUrl (int face, int hair)
	{
		return string.Format (FACE_UPDATE_URL, serverName, uniqueId, face, hair);
	}

	/**
	 * @returns url for update titles
	 */
	public static string getTitlesUrl ()
	{
		return string.Format (TITLES_URL, serverName, uniqueId);
	}

	/**
	 * @returns url for select title
	 */
	public static string getTitleSelectUrl (string title)
	{
		return string.Format (TITLE_SELECT_URL, serverName, uniqueId, title);
	}

	/**
	 * @returns url for load history
	 */
	public static string getHistoryUrl ()
	{
		return string.Format(OFFLINE_RESULTS_URL, serverName, uniqueId);
	}
	
	/**
	 * @returns url for send revenage request
	 */
	public static string getReportRevenageUrl (long battleId)
	{
		return string.Format(REVENAGE_URL, serverName, uniqueId, battleId);
	}
	
	/**
	 * @returns url for find friends
	 */
	public static string getFindFriendsUrl ()
	{
		return string.Format (FIND_FRIENDS_URL, serverName, uniqueId);
	}

	/**
	 * @returns url for sync friends
	 */
	public static string getSyncFriendsUrl ()
	{
		return string.Format (SYNC_FRIENDS_URL, serverName, uniqueId);
	}

	/**
	 * @returns url for get friends tournament
	 */
	public static string getFriendsTournamentUrl ()
	{
		return string.Format (TOURNAMENT_FRIENDS_URL, serverName, uniqueId);
	}
	
	/**
	 * @returns url for load friends
	 */
	public static string getLoadFriendsUrl ()
	{
		return string.Format (LOAD_FRIENDS_URL, serverName, uniqueId);
	}

	/**
	 * @returns url for line coin balance
	 */
	public static string getLineCoinBalanceUrl (string memberNo)
	{
		return string.Format (LINE_COIN_BALANCE_URL, serverName, uniqueId, memberNo);
	}

	/**
	 * @returns url for event reward request
	 */
	public static string getEventRewardUrl (string eventId)
	{
		return string.Format (EVENT_REWARD_URL, serverName, uniqueId, eventId);
	}

	/**
	 * @returns url for email registration
	 */
	public static string getEmailRegistrationUrl ()
	{
		return string.Format (REGISRATION_EMAIL_URL, serverName, uniqueId);
	}

	/**
	 * @returns url for email recovery
	 */
	public static string getEmailRecoveryUrl ()
	{
		return string.Format (RECOVERY_EMAIL_URL, serverName, uniqueId);
	}

	/**
	 * @returns url for load pending friend requests
	 */
	public static string getPendingFriendInvitationsUrl ()
	{
		return string.Format(PENDING_FRIEND_INVITATIONS_URL, serverName, uniqueId);
	}
	
	// Creates and initializes the socket connector.
	private static void InitServerConnection ()
	{
		// Destroy existing connection initializer.
		GameObject socketGameObject = GameObject.Find ("SocketConnection");
		// GameObject.Find returns null if no "SocketConnection" object is active, and GetComponent
		// would then throw.
		ProtocolSsl connector = socketGameObject.GetComponent<ProtocolSsl> ();
		if (connector != null) {
			Object.DestroyImmediate (connector); // It is mandatory to use DestroyImmediate due Unity problem with gameObject.Find.
		}

		// A fresh connector is added every time so host and port are set before
		// ServerSocketConnector.Get.Init receives it.
		connector = socketGameObject.AddComponent<ProtocolSsl> ();
		connector.connectToIp = SOCKET_SERVER_URL;
		connector.kServerPort = SOCKET_SERVER_PORT;
		ServerSocketConnector.Get.Init (connector);
	}
	
	protected static string serverName {
		// Always empty, so every URL begins with whatever follows {0}, for example "/login/42".
		get { return string.Empty; }
	}
}
