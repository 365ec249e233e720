/*
 * Drives the main menu as a singleton controller: it logs the player in on Start, applies the
 * server's login reply, and routes menu actions to scenes and dialogs. Login runs from Start
 * through SSLogin and DalroLiaConnect to GetMemberNo, which either reuses the stored member number
 * or fetches one. DalroLiaLogin then posts the JSON request, and DalroLiaHandleResponse applies
 * the reply. Static accessors lazily look up sibling components on the current instance, so most
 * static methods need an instance that has run Awake. The player profile is shared statically;
 * OnUpdatePlayer replaces it and raises updatePlayer so listeners such as the quest helper
 * refresh.
 */
using Model;
using System.Collections.Generic;
using System;
using UnityEngine;

[RequireComponent(typeof(ServerQuery))]
public class CD: ControlDialogMainMenu 
{
	public delegate void OnPlayerUpdated();
	public delegate void OnSceneChanged(ScreenType toScene);

	public class MemberNoResponse {
		public long memberNo;
	}

	/// <summary>
	/// Serialized with MiniJSON as the body of the login request in DalroLiaLogin.
	/// </summary>
	class DalroLiaLoginRequest
	{
		public long memberNo;
		public string uniqueId;
		public string playerLocale;
		public string playerCountry;
		public string playerPlatform;
		public List<string> friends;
		public int version = 5;
	}

	/// <summary>
	/// Deserialized login reply; DalroLiaHandleResponse copies host, port, settings, tutorial,
	/// quest and invitation data out of it.
	/// </summary>
	public class DalroLiaLoginResponse
	{
		public Model.PlayerProfile playerProfile;
		public List<Model.OfflineResult> results;
		public string gameUrl;
		public int gamePort;
		public bool isTutorialPassed;
		public List<string> invitations;
		public List<GameSettings> settings;
		public int questsCount;
	}

	class LoginRequest
	{
		public string ticket;
		public string uniqueId;
		public string mid;
		public string playerLocale;
		public string playerCountry;
		public string playerPlatform;
		public List<string> friends;
		public int version = 3;
	}

	/// <summary>
	/// Static caches, filled on first access by the lazy getters below from components on the
	/// current instance.
	/// </summary>
	static Line _line;
	static ServerQuery _serverQuery;
	static ControlNavigationDialog _navigation;
	static ControlDialogServerGameRoot _serverGame;
	static ControlDialogQuests questDialog;

	public DialogEditNick editNickPrefab;
	DialogEditNick editNick;
	/// <summary>
	/// Set false when a login request starts and true only in its success callback; isAuthenticated
	/// reads it.
	/// </summary>
	bool authenticated;
	public DialogConfirmBuyServer confirmBuyPrefab;

	QuestsHelper _questsHelper = new QuestsHelper();
	SponsorPayFacade _sponsorPayFacade = new SponsorPayFacade();
	FriendsRequestHeleper _friendsRequestHelper = new FriendsRequestHeleper();

	/// <summary>
	/// Shared profile; OnUpdatePlayer replaces it, and the player getter creates an empty one when
	/// it is missing.
	/// </summary>
	static Model.PlayerProfile _player;

	private static CD instance = null;
	public static CD Get { get { return instance; } }
	public static event OnSceneChanged onSceneChanged;
	public static event OnPlayerUpdated updatePlayer;

	//Check if instance already exists
	public override void Awake ()
	{
		// The newer controller wins: the previous instance's whole GameObject is destroyed before
		// this one takes its place.
		if (instance != null) {
			Destroy (instance.gameObject); 
		}
		instance = this;
	
		base.Awake();

		// questsHelper reads Get, so instance must be assigned before this subscription.
		updatePlayer += questsHelper.UpdateQuestsState;
	}

	public override void Start ()
	{
		base.Start();
		SSLogin();
	}

	/// <summary>
	/// Unity destroys the old object after the new Awake has run, so static events are cleared only
	/// while this is still the current instance; otherwise the newer controller's subscribers would
	/// be lost.
	/// </summary>
	void OnDestroy() {
		updatePlayer -= _questsHelper.UpdateQuestsState;
		if (instance == this) {
			updatePlayer = null;
			onSceneChanged = null;
		}
	}

	/// <summary>
	/// Full login that resets match and UI state; SSLoginSilence runs the same path as a reconnect
	/// that keeps the current screen.
	/// </summary>
	public void SSLogin()
	{
		DalroLiaConnect(false);
	}

	public void SSLoginSilence()
	{
		DalroLiaConnect(true);
	}

	/// <summary>
	/// Points the settings at the launcher domain and opens the socket before the HTTP login chain
	/// starts.
	/// </summary>
	public void DalroLiaConnect(bool reconnect)
	{
		ServerGameSettings.SetDomainName(DalroLiaLauncher.CONNECT_DOMAIN);
		ServerSocketConnector.Get.Connect();

		Debug.Log("Connecting to " + DalroLiaLauncher.CONNECT_DOMAIN);

		GetMemberNo(reconnect);
	}

	private void GetMemberNo(bool reconnect)
	{
		// A reconnect reuses the member number that the previous DalroLiaLogin saved on Line,
		// instead of asking the server again.
		if (reconnect)
		{
			DalroLiaLogin(core.memberNo, reconnect);
		}
		else
		{
			ServerQuery.SuccessAction<MemberNoResponse> action = (MemberNoResponse response, ControlDialogAsync async) => {
				DalroLiaLogin(response.memberNo, reconnect);
			};

			string url = ServerGameSettings.getMemberNoUrl();
			StartCoroutine(serverQuery.GetResponse<MemberNoResponse>(url, action, string.Empty, true));
		}//#end else
	}//#end GetMemberNo

	/// <summary>
	/// Returns a persistent device id: the first call creates a GUID and stores it in PlayerPrefs,
	/// and later calls read it back.
	/// </summary>
	static public string GetUniqueID()
	{
		string key = "UniqueID";
		string uniqueId = string.Empty;
		if (!PlayerPrefs.HasKey(key)) {
			uniqueId = System.Guid.NewGuid().ToString();
			PlayerPrefs.SetString(key, uniqueId);
			return uniqueId;
		}
		return PlayerPrefs.GetString(key);
	}//#end GetUniqueID

	public void DalroLiaLogin(long memberNo, bool reconnect)
	{
		// Cleared up front so isAuthenticated reports false while the request is in flight.
		authenticated = false;
		// A full login tears down the pause state, any running match and the battle dialog before
		// asking the server; a silent reconnect leaves them in place.
		if (!reconnect) {
			ControlCheckBoxPause.UnPause();
			Match.Instance.EndGame();
			serverGame.CloseBattleDialog();
			ServerGameSettings.ResetUnigueId();
			player.SetLocalSettings();
		}
		DalroLiaLoginRequest dalroLiaLoginRequest = new DalroLiaLoginRequest();
		dalroLiaLoginRequest.memberNo = memberNo;
		// Stored on Line so a later reconnect can skip the member-number query.
		core.memberNo = memberNo;
		dalroLiaLoginRequest.playerLocale = Locale.GetLocaleId();
		dalroLiaLoginRequest.playerCountry = Locale.GetCountryId();
		dalroLiaLoginRequest.uniqueId = ServerGameSettings.uniqueId;
		dalroLiaLoginRequest.playerPlatform = DeterminePlatform();
		sponsorPayFacade.Init(dalroLiaLoginRequest.memberNo);
		ServerQuery.SuccessAction<DalroLiaLoginResponse> action = (DalroLiaLoginResponse response, ControlDialogAsync async) => {
			authenticated = true;
			DalroLiaHandleResponse(response, reconnect);

			// After each successful login, pending store receipts are checked and fetched if any
			// are queued.
			var m_ReceiptQueue = new ReceiptQueue();
			if (m_ReceiptQueue.IsThereSomeReceipts())
			{
				Debug.LogError("THERE IS SOME UNCHECKED RECEIPTS! Checking them out now...");
				m_ReceiptQueue.Fetch();
			}
			else
			{
				Debug.LogError("THERE IS NO UNCHECKED RECEIPTS!");
			}
		};
		string url = ServerGameSettings.getDalroLiaLoginUrl();
		StartCoroutine(serverQuery.GetResponse<DalroLiaLoginResponse>(url, action, MiniJSON.JsonEncode(dalroLiaLoginRequest), true));
	}//#end DalroLiaLogin

	string DeterminePlatform()
	{
		// Sends the runtime platform enum name, for example Android.
		return Application.platform.ToString();
	}//#end DeterminePlatform

	/// <summary>
	/// Applies server data first and may then stop to show a login event notification. When that
	/// notification closes, its callback calls this method again with the same response, so the
	/// steps above repeat and the menu steps run then.
	/// </summary>
	void DalroLiaHandleResponse(DalroLiaLoginResponse response, bool reconnect)
	{
		serverGame.gameHost = response.gameUrl;
		serverGame.port = response.gamePort;

		Model.GameSettings.UpdateSettings(response.settings);
		TutorialManager.UpdateTutorialState(response.isTutorialPassed);

		// questsCount is cast straight to the quest-state enum, so the server value must follow
		// that enum's numbering.
		questsHelper.questsState = (DialogQuestsCaller.State)response.questsCount;

		// A missing invitations list leaves the friend-request count unchanged.
		if (response.invitations != null) {
			friendsRequestHelper.UpdateFriendsRequestCount(response.invitations.Count);
		}

		if (player.ShowEventNotification(Model.PlayerProfile.Events.GameEvent.Place.Login, delegate() {
			DalroLiaHandleResponse(response, reconnect);
		})) {
			return;
		}
		
		// On a full login the menu opens unless the first-launch intro is shown instead;
		// reconnects keep the current screen.
		if ((!reconnect) && (!ShowIntoIfFirstLaunch()))
		{
			OnMenu();
			serverGame.ShowNotifications();
			serverGame.ShowOfflinePrizeDialog(response.results, dialog.gameObject);
			serverGame.ShowPrizes();
			onSceneChanged(ScreenType.menu);
			questsHelper.PlaySound();
		}


		// To fix battle results animation problem.
		if ( reconnect && ( dialog is ControlDialogMenuLine ) )
		{
			serverGame.ShowPrizes();
		}//#end if
	}//#end DalroLiaHandleResponse

	public void ToOnConnectionLost()
	{
		OnConnectionLost(1f);
	}

	/// <summary>
	/// Shows the launch dialog, then retries the full login either at once when time is 0 or after
	/// time seconds through Invoke. Invoke finds the method by its name, so SSLogin must keep that
	/// name.
	/// </summary>
	public void OnConnectionLost(float time = 1) {
		Debug.LogError("TODO rewrite!");
	
		OnLaunchDialog ();
		if(time == 0) {
			SSLogin();
		} else {
			Invoke("SSLogin", time);
		}
	}

	/// <summary>
	/// Lazily fetches Line from the controller's GameObject; instance must exist on first access,
	/// as it must for the getters below.
	/// </summary>
	public static Line core
	{
		get
		{
			if (_line == null)
			{
				_line = instance.GetComponent<Line>();
			}
			return _line;
		}
	}

	public static ServerQuery serverQuery
	{
		get
		{
			if(_serverQuery == null) 
			{
				_serverQuery = instance.GetComponent<ServerQuery>();
			}
			return _serverQuery;
		}
	}
 
	protected static ControlNavigationDialog navigation
	{
		get
		{
			if(_navigation == null) 
			{
				_navigation = instance.GetComponent<ControlNavigationDialog>();
			}
			return _navigation;
		}
	}

	public static ControlDialogServerGameRoot serverGame
	{
		get
		{
			if(_serverGame == null) 
			{
				_serverGame = instance.GetComponent<ControlDialogServerGameRoot>();
			}
			return _serverGame;
		}
	}

	private void HandleRespone(LoginResponse response, bool reconnect)
	{
		serverGame.gameHost = response.gameUrl;
		serverGame.port = response.gamePort;

		Model.GameSettings.UpdateSettings(response.settings);
		TutorialManager.UpdateTutorialState(response.isTutorialPassed);

		questsHelper.questsState = (DialogQuestsCaller.State)response.questsCount;

		// Same re-entry rule as DalroLiaHandleResponse: a shown notification replays this
		// handler when it closes.
		if (player.ShowEventNotification(Model.PlayerProfile.Events.GameEvent.Place.Login, delegate() {
			HandleRespone(response, reconnect);
		})) {
			return;
		}

		if ((!reconnect) && (!ShowIntoIfFirstLaunch()))
		{
			// Guests are sent to the account login before the menu opens.
			if (core.isGuest) {
				core.LoginAsLineUser();
			}
			OnMenu();
			serverGame.ShowNotifications();
			serverGame.ShowOfflinePrizeDialog(response.results, dialog.gameObject);
			serverGame.ShowPrizes();
			onSceneChanged(ScreenType.menu);
			questsHelper.PlaySound();
		}


		// To fix battle results animation problem.
		if ( reconnect && ( dialog is ControlDialogMenuLine ) )
		{
			serverGame.ShowPrizes();
		}//#end if
	}

	public class LoginResponse {
		public Model.PlayerProfile playerProfile;
		public List<Model.OfflineResult> results;
		public string gameUrl;
		public int gamePort;
		public bool isTutorialPassed;
		public List<string> invitations;
		public List<GameSettings> settings;
		public int questsCount;
	}

	/// <summary>
	/// Switches to the main menu and raises the scene change; prizes show only when no main-menu
	/// event notification was displayed.
	/// </summary>
	public static void OnMenu()
	{
		Get.OnMainMenu();
		onSceneChanged(ScreenType.menu);
		if (!player.ShowEventNotification(Model.PlayerProfile.Events.GameEvent.Place.MainMenu, null)) {
			serverGame.ShowPrizes();
		}
	}

	/// <summary>
	/// While the quests feature is on, the dialog is created once, parented to the controller and
	/// given it as handler, then reused on later calls.
	/// </summary>
	public static void OnQuests() {
		if (FeatureUpdateManager.Quests) {
			if (questDialog == null) {
				questDialog = UnityEngine.Object.Instantiate(navigation.questsDialogPrefab) as ControlDialogQuests;
				CD controller = CD.Get;
				questDialog.transform.parent = controller.transform;
				questDialog.handler = controller.gameObject;
			}
			questDialog.Show();
		}
	}

	public static QuestsHelper questsHelper {
		get {
			return Get._questsHelper;
		}
	}

	public static SponsorPayFacade sponsorPayFacade {
		get {
			return Get._sponsorPayFacade;
		}
	}

	public static void OnCloseCurrentScene() {
		navigation.SwitchScene(ScreenType.none);
	}


	public static void OnPve() {
		OnCampaign (ScreenType.pve);
	}
	
	public static void OnPveTournament() {
		OnCampaign (ScreenType.pveTournament);
	}

	/// <summary>
	/// Reuses a map dialog already under the controller; otherwise loads the root dialog level and
	/// switches the map once it is loaded.
	/// </summary>
	static void OnCampaign(ScreenType type) {
		ControlDialogMap control = instance.GetComponentInChildren<ControlDialogMap>();
		if (control != null) {
			control.SwitchScene(type);
			return;
		}
		Get.LoadSingleDialogLevel ("root", dlg => (dlg as ControlDialogMap).SwitchScene(type));
	}

	/// <summary>
	/// The nick dialog is created once; its completion callback is OnFriends, so a finished rename
	/// continues to the friends screen.
	/// </summary>
	void OnChangeName() {
		if (editNick == null) {
			editNick = MonoBeahaviourExtension.Instantiate<DialogEditNick>(editNickPrefab);
		}
		editNick.transform.parent = transform;
		editNick.ShowEnterNickNameDialog (new System.Action (OnFriends));
	}

	public static void OnFriends()
	{
		
		string incoginito = "Incognito";
		// The default name Incognito must be changed before the friends screen opens.
		if (player.name == incoginito)
		{
			Get.OnChangeName();
		}
		else
		{
			// Without a friends tournament, a message box parented to the controller is shown
			// instead of switching scenes.
			if (player.friends.tournament == null)
			{
				DialogMessageBox warningDialog = DialogMessageBox.ShowMessage(Locale.T("tournament_already_finished"));
				warningDialog.transform.parent = Get.transform;
			}
			else
			navigation.SwitchScene(ScreenType.friends);
		}
	}//#end OnFriends

	[ObsoleteAttribute]
	public static void OnFriendsInvite() {
		navigation.SwitchScene(ScreenType.friendsInvite);
	}

	public static void OnPvp() {
		// PvP opens only while a league tournament exists; the Duel event notification follows the
		// switch.
		if (player.league.tournament == null) {
			DialogMessageBox warningDialog = DialogMessageBox.ShowMessage(Locale.T("tournament_already_finished"));
			warningDialog.transform.parent = Get.transform;
		} else {
			navigation.SwitchScene(ScreenType.pvp);
			player.ShowEventNotification(Model.PlayerProfile.Events.GameEvent.Place.Duel, null);
		}
	}

	public static void OnProfile()
	{
		navigation.SwitchScene(ScreenType.profile);
		player.ShowEventNotification(Model.PlayerProfile.Events.GameEvent.Place.Profile, null);
	}

	/// <summary>
	/// Opens the profile first so the selector exists, stores the tab and preselected item for the
	/// armor shop, then opens that shop if a selector is found.
	/// </summary>
	public static void ShowShopWithTab(int tabIndex, Model.GoodsProvider.Item item = null)
	{
		OnProfile();
		ControlDialogArmorShopModal.SaveTab(tabIndex);
		ControlDialogArmorShopModal.SetDefaultItemSelected(item);

		ControlDialogProfileSelector profileSelector = (ControlDialogProfileSelector)FindObjectOfType(typeof(ControlDialogProfileSelector));
		if (profileSelector != null)
		{
			profileSelector.ShowShopsDialog((s) => s.OnArmorShop() );
		}
	}

	public static void OnSurvival() {
		navigation.SwitchScene(ScreenType.survival);
	}

	public static void OnGoldShop() {
		Get.ShowGoldShop ();
		player.ShowEventNotification(Model.PlayerProfile.Events.GameEvent.Place.MoneyShop, null);
	}

	/// <summary>
	/// True only after a login succeeded and while the waiting-for-server dialog reports no error.
	/// </summary>
	public static bool isAuthenticated() {
		return instance.authenticated && !ControlDialogWaitingForServer.HasError();
	}

	public static void HideUiScreen() {
		ControlDialog ui = CD.Get.dialog;
		if (ui != null) {
			// The z check keeps repeated hides from stacking: z 0 moves to -10000 once, and a
			// second call sees a negative z and does nothing.
			if (ui.transform.position.z >= 0) {
				ui.transform.position -= new Vector3(0f, 0f, 10000f);
			}
		}
		navigation.HideCurrentScene();
	}

	public static void ShowUiScreen() {
		// Restores the last navigation scene, then moves the UI forward by the same 10000 units
		// that HideUiScreen subtracted.
		navigation.OnLastScene();
		ControlDialog ui = CD.Get.dialog;
		if (ui != null) {
			ui.transform.position += new Vector3(0f, 0f, 10000f);
		}
	}

	public static bool HasBattleScene() {
		return (FindObjectOfType(typeof(ControlDialogBattle)) != null);
	}

	// restart game - clean cache and load 'logo' level
	public static void RestartGame(string withLevel = "logo") {
		KnightMesh.ResetModel();

		Model.MagicShopProvider magicShop = Model.ShopProviders.magicShop();
		magicShop.Reset();
		Model.GoodsProvider armorShop = Model.ShopProviders.armorShop(Model.Armor.Type.Count, string.Empty, 0);
		armorShop.Reset();

		// Every GameObject in the scene, this controller included, is destroyed immediately before
		// the level loads.
		object[] objects = GameObject.FindObjectsOfType(typeof(GameObject));
		foreach(object o in objects) 
			DestroyImmediate((GameObject)o);

		// The domain is cleared here; DalroLiaConnect sets it again on the next login.
		ServerGameSettings.SetDomainName(null);
		Application.LoadLevel(withLevel);
	}

	public static void SceneChange(ScreenType toScene)
	{
		if (onSceneChanged != null)
		{
			onSceneChanged.Invoke(toScene);
		}
	}

	/// <summary>
	/// Builds a one-off refill offer sized to the energy already used and shows it in a purchase
	/// confirmation dialog with PvE or PvP text.
	/// </summary>
	public static void RefillEnergy(StaminaType type, bool isEmpty = true)
	{
		Stamina stamina = type == StaminaType.PVE ? CD.player.staminaPve : CD.player.staminaPvp;
		DialogConfirmBuyServer dialog = (DialogConfirmBuyServer)Instantiate(Get.confirmBuyPrefab);
		dialog.transform.parent = Get.transform;
		ServerShopProvider.Item refillProduct = stamina.refillProduct;
		ServerShopProvider.Item goodsItem = new ServerShopProvider.Item();

		{ // for purchase energy item and sell it for gold - gold require multiple amount
			float perEnergyCost = 0f;
			// Gold per energy unit comes from the catalog refill product; 0/0 gives NaN, which is
			// treated as free.
			perEnergyCost = (float)refillProduct.priceGold / (float)refillProduct.amount;
			if(float.IsNaN(perEnergyCost)) perEnergyCost = 0f;
			int amount = stamina.UsedAmount;
			while((amount * perEnergyCost) - Mathf.Floor(amount * perEnergyCost) > 0) ++amount;
			goodsItem.productId = stamina.refillProduct.productId;
			goodsItem.amount = amount;
			goodsItem.priceGold = (int)(amount * perEnergyCost);
			goodsItem.description = stamina.refillProduct.description;
			goodsItem.imageUrl = stamina.refillProduct.imageUrl;
		}

		dialog.SetItem(goodsItem);
		string text = Locale.T("cannot_fight_refill_staminta_" + (type == StaminaType.PVE ? "pve" : "pvp") + (isEmpty ? "" : "_not_empty"));
		// A zero price appends the free-refill line to the message.
		if(goodsItem.priceGold == 0 && goodsItem.priceCrystals == 0) {
			text += "\n";
			text += Locale.T("refill_stamina_for_free");
		}
		dialog.SetText(text);
	}

	public static FriendsRequestHeleper friendsRequestHelper {
		get {
			return Get._friendsRequestHelper;
		}
	}

	/// <summary>
	/// Fetches the player from the server; the callback only logs and then runs the optional
	/// action.
	/// </summary>
	public static void RequestPlayer(System.Action action = null) {
		ServerQuery.SuccessAction<PlayerProfile> response = (PlayerProfile player, ControlDialogAsync async) => {
			Debug.Log("[CD] Player recieved from server");
			if (action != null) {
				action();
			}
		};

		string url = ServerGameSettings.getPlayerUrl();
		Get.StartCoroutine(serverQuery.GetResponse<Model.PlayerProfile>(url, response, string.Empty, false));
	}


	/// <summary>
	/// The new profile syncs with the old one before replacing it, and listeners and the prize
	/// display run only when updatePlayer has subscribers. A null profile is logged and stored, and
	/// the player getter then creates an empty one on the next access.
	/// </summary>
	public static void OnUpdatePlayer(PlayerProfile player) {
		Log.Message("[CD] Update player!");

		if (player != null) {
			player.Sync(_player);
			_player = player;
			if (updatePlayer != null) {
				updatePlayer();
				if (serverGame != null) {
					serverGame.ShowPrizes();
				}
			}
		} else {
			Debug.LogError("[CD] Player is null!");
			_player = player;
		}
	}

	public static void ForceUpdatePlayer() {
		if (updatePlayer != null) {
			updatePlayer();
		}
	}

	/// <summary>
	/// Never returns null: an empty profile is created when none is stored.
	/// </summary>
	public static PlayerProfile player
	{
		get {
			if (_player == null) {
				_player = new PlayerProfile();
			}
			return _player;
		}
	}
}
