/*
 * Drives the campaign screen, switching between a map view and a tournament dialog. Each is loaded
 * as a dialog level on first use and reused after that. SwitchScene and the button handlers lead
 * into ShowMapView or ShowTournamentDialog, and each of these does its work inside a camera
 * fade-out/fade-in. The topDialog property is the shared state: the dialog assigned to it gets the
 * back button and is placed at z 0, while the dialog it replaces gives the back button up and is
 * moved to z -10000. Once a dialog is shown, the scene change is reported to CD either at once or
 * after an event notification is dismissed.
 */
using UnityEngine;
using System;


public class ControlDialogMap : ControlDialog 
{
	public ControlDialogTournament tournamentDialogPrefab;

	protected ControlDialogMapView mapView;
	protected ControlDialogTournament tournamentDialog;
	protected ControlDialog introDialog;

	/// <summary>
	/// Records which campaign screen SwitchScene last chose; it starts on the map view type.
	/// </summary>
	private ScreenType lastCampaingScreen = ScreenType.pve;

	public ControlDialogPrizeTournament tournamentPrizePrefab;

	public CastleBackground castleBackground;
	
	private ControlDialog _topDialog;
	/// <summary>
	/// Frame number of the last accepted OnTournamentSelected call, used to ignore repeat
	/// selections within 15 frames.
	/// </summary>
	private int lastSelectFrame = 0;
	
	void OnMenu() 
	{
		CD.OnMenu();
	}


	/// <summary>
	/// True when no tournament is set (0), the intro has not been played, or neither the battle
	/// tutorial nor all tutorials are marked shown; in any of these cases SwitchScene shows the
	/// tournament dialog whatever type it is given.
	/// </summary>
	public static bool IsNeedForceShowTournamentDialog()
	{
		Model.Player playerSettings = CD.player.personalSettings;
		int tournament = playerSettings.GetTournament();
		bool isBattleTutorialShown = TutorialManager.IsBattleTutorialShown() || TutorialManager.IsAllTutorialShown();
		return ( tournament == 0 || !playerSettings.IsIntroPlayed() || !isBattleTutorialShown);
	}
	
	public void SwitchScene(ScreenType type)
	{
		if (IsNeedForceShowTournamentDialog() || type == ScreenType.pveTournament)
		{
			lastCampaingScreen = ScreenType.pveTournament;
			ShowTournamentDialog();
		}
		else if (type == ScreenType.pve)
		{
			lastCampaingScreen = ScreenType.pve;
			ShowMapView();
		}
		else
		{
			// Any other screen type retires the current top dialog without showing another.
			topDialog = null;
		}
		
	}
	protected void ShowMapView()
	{
		LoadMapViewFromResponseCash();
	}

	/// <summary>
	/// Takes the map view off the top first, so it pops its back button before the fade. The
	/// "mapView" level is loaded only while mapView is null. In both paths action runs after
	/// doShowMapView, so callers can rely on mapView being initialised.
	/// </summary>
	private void LoadMapViewFromResponseCash(System.Action action = null)
	{
		CloseMapView();

		if (mapView == null) {

			CameraFade.Instance.FadeOutIn (delegate {
				LoadDialogLevel ("mapView", delegate(ControlDialog d) {
					mapView = (ControlDialogMapView)d;

					doShowMapView ();

					if (action != null) 
					{
						action ();
					}
				}, true);
			});
		} else {
			CameraFade.Instance.FadeOutIn (delegate {
				doShowMapView ();

				if (action != null) 
				{
					action ();
				}
			});
		}
	}

	private void doShowMapView()
	{
		int tournament = CD.player.personalSettings.GetTournament();
		MapCaptureStatus capStatus = new MapCaptureStatus (tournament);
		mapView.Init (tournament, capStatus);
		
		// Assigning topDialog also retires the previous top dialog. If ShowEventNotification
		// returns false, the pve scene change is reported at once; otherwise it is reported from
		// the notification's callback.
		topDialog = mapView;

		// show notification
		if (!CD.player.ShowEventNotification(Model.PlayerProfile.Events.GameEvent.Place.Campaign, delegate()
		{
			CD.SceneChange(ScreenType.pve);
		})) 
		{
			CD.SceneChange(ScreenType.pve);
		}
	}
	
	/// <summary>
	/// The replaced dialog receives PopBackButton and moves to z -10000, and the new one receives
	/// PushBackButton and moves to z 0, keeping x and y; assigning null only retires the old one.
	/// </summary>
	private ControlDialog topDialog
	{
		get
		{
			return _topDialog;
		}
		set
		{
			if (_topDialog)
			{
				_topDialog.BroadcastMessage("PopBackButton");
				_topDialog.transform.position = new Vector3(_topDialog.transform.position.x, _topDialog.transform.position.y, -10000);
			}
			
			_topDialog = value;
			
			if (_topDialog)
			{
				_topDialog.BroadcastMessage("PushBackButton");
				_topDialog.transform.position = new Vector3(_topDialog.transform.position.x, _topDialog.transform.position.y, 0);
			}
		}
	}
	
	void OnServerMultiplayer() 
	{
		// Forwards the request to the root object, passing this dialog as the argument.
		transform.root.SendMessage("OnServerMultiplayer", this);
	}
	
	protected void ShowTournamentDialog()
	{
		LoadTournamentViewFromCash ();
	}

	/// <summary>
	/// The tournament is read before the fade and the intro flag inside it. With a cached dialog,
	/// both views are closed and the dialog is re-initialised. Otherwise, at tournament level 1
	/// with the intro unplayed, the flag is set and the "intro" level is loaded instead;
	/// OnIntroComplete later calls back into this path, which then takes the "tournament" branch
	/// because the flag is now set.
	/// </summary>
	protected void LoadTournamentViewFromCash()
	{
		Model.Tournament tournament = GetTournament();
		Model.Player playerSettings = CD.player.personalSettings;
		
		if (tournamentDialog != null) 
		{
			CameraFade.Instance.FadeOutIn(delegate {
				CloseMapView();
				CloseTournamentDialog();
				
				doShowTournamentDialog();
			});
		} else {
			CameraFade.Instance.FadeOutIn(delegate {

				if (tournament.GetLevel() == 1 && !playerSettings.IsIntroPlayed()) {
					playerSettings.SetIntroPlayed();
					LoadDialogLevel ("intro", delegate(ControlDialog d) {
						introDialog = d;
					}, false);
				} else {
					LoadDialogLevel ("tournament", delegate(ControlDialog d) {
						// Only a ControlDialogTournament result is kept and shown; any other
						// dialog type leaves tournamentDialog null.
						if (d is ControlDialogTournament) {
							tournamentDialog = (ControlDialogTournament)d;
							doShowTournamentDialog ();
						}
					}, true);
				}
			});
		}
	}
	
	private Model.Tournament GetTournament()
	{
		Model.Player playerSettings = CD.player.personalSettings;
		int currentTournament = playerSettings.GetTournament();
		return Model.Tournament.GetTournament(currentTournament);
	}
	
	private void doShowTournamentDialog()
	{
		// load the data for the current tournament
		// and show the tournament dialog
		Model.Tournament currTournament = GetTournament();
		Model.CampaignInfo campaign = CD.player.campaign;
		// Levels on a map start at 1 while rewards and titles are indexed from 0, so level 1 reads
		// entry 0.
		int roundNo = currTournament.GetLevelOnCurrentMap() - 1;
		tournamentDialog.Init(currTournament, campaign.rewards[roundNo], campaign.titles[roundNo]);
		topDialog = tournamentDialog;

		if (!CD.player.ShowEventNotification(Model.PlayerProfile.Events.GameEvent.Place.Tournament, delegate()
		                                     {
			CD.SceneChange(ScreenType.pveTournament);
		})) 
		{
			CD.SceneChange(ScreenType.pveTournament);
		}
	}
	
	public void OnIntroComplete()
	{
		// Closes and forgets the intro inside the fade, then goes back into the tournament path,
		// which now loads the tournament dialog.
		CameraFade.Instance.FadeOutIn(delegate {
			if (introDialog != null)
			{
				introDialog.CloseDialog();
				introDialog = null;
			}
			
			ShowTournamentDialog();
		});
	}
	
	protected void CloseTournamentDialog()
	{
		// Clears the top dialog only when the tournament dialog is the one on top, so a map view
		// on top is left alone.
		if (topDialog == tournamentDialog)
		{
			topDialog = null;
		}
	}

	protected void CloseMapView()
	{
		if (topDialog == mapView)
		{
			topDialog = null;
		}
	}
	
	[System.Obsolete]
	protected void OnPrevMap()
	{
		Model.Player playerSettings = CD.player.personalSettings;
		// The selected tournament is clamped to at most one past the last won. With
		// NumberOfTournaments at 5, tournament 7 gives (7-1)/5 = 1, so the tournament becomes 5,
		// while tournament 3 gives 0 and is left unchanged.
		int maxTournament = Mathf.Clamp(playerSettings.GetTournament(), 0, playerSettings.GetWonTournament()+1);
		int firstTournamentOnPrevMap = (maxTournament-1)/Model.Tournament.NumberOfTournaments;
		
		if ( firstTournamentOnPrevMap > 0)
		{
			// do not set tournament directly, always use ControlDialogMapView.GetTournamentIndex()
			playerSettings.SetTournament(firstTournamentOnPrevMap * Model.Tournament.NumberOfTournaments);
		}
		
		ShowMapView();
	}
	
	[System.Obsolete]
	protected void OnNextMap()
	{
		Model.Player playerSettings = CD.player.personalSettings;
		int maxTournament = Mathf.Clamp(playerSettings.GetTournament(), 0, playerSettings.GetWonTournament()+1);
		// With NumberOfTournaments at 5, tournament 7 gives map index 1, so the tournament becomes
		// (1+1)*5+1 = 11.
		int firstTournamentOnPrevMap = (maxTournament-1)/Model.Tournament.NumberOfTournaments;
		
		// do not set tournament directly, always use ControlDialogMapView.GetTournamentIndex()
		playerSettings.SetTournament((firstTournamentOnPrevMap+1) * Model.Tournament.NumberOfTournaments + 1);
		
		ShowMapView();
	}
	
	protected void OnTournamentSelected()
	{
		// Drops selections that arrive within 15 frames of the last accepted one, so rapid
		// repeated input does not start the tournament twice.
		if (Time.frameCount < (lastSelectFrame + 15))
		{
			return;
		}
		
		lastSelectFrame = Time.frameCount;

		int tournament = mapView.GetTournamentIndex();
		
		Model.Player playerSettings = CD.player.personalSettings;
		playerSettings.SetTournament(tournament);
		
		// A tournament whose battle-win count equals 4 is restarted before CD.OnPveTournament
		// starts it.
		if (playerSettings.GetBattleWin(tournament) == 4)
		{
			playerSettings.RestartTournament(tournament);
		}
		
		CD.OnPveTournament();
	}

	public void ShowMapViewAfterTournament(Model.TournamentResultsServerGame results, Model.Abilities.Ability ability, bool isFirstTime)
	{
		// Resets the tutorial's prize-dialog flag, then shows the map; everything else runs in the
		// callback after the map view is initialised.
		TutorialManager.GetInstance().SetTournamentPrizeDialogShowing(false);
		LoadMapViewFromResponseCash(delegate {
			
			if (isFirstTime) {
				mapView.MoveToPrevTournament ();
			}

			Preferences prefs = CD.player.personalSettings.GetPrefs();
			bool isHorseShown = prefs.GetInt("IsHorseShown") == 1;

			// With null results no prize dialog is shown.
			if(results != null)
			{
				// Once per player, as recorded in the IsHorseShown preference: when the feature
				// flag is on, the last battle was tournament level 2 and this is a first
				// completion, the horse armor inventory is fetched, and the prize dialog also
				// shows the first item with a non-empty locked text.
				if(FeatureUpdateManager.MastersTutorials
				   && results.lastBattle.GetTournamentLevel() == 2
				   && !isHorseShown && isFirstTime)
				{
					Model.GoodsProvider provider = Model.ShopProviders.armorInventory.Invoke(Model.Armor.Type.Horse);
					provider.Fetch(delegate {
						
						ControlDialogPrizeTournament dialog = MonoBeahaviourExtension.Instantiate<ControlDialogPrizeTournament>(tournamentPrizePrefab);
						dialog.Init(results, ability, isFirstTime);
						// The prize dialog reports to the map view's object and is scaled up from
						// zero over one second.
						dialog.handler = mapView.gameObject;
						Utils.SetParent(dialog.transform, transform);
						
						iTween.ScaleFrom(dialog.gameObject, new Vector3(0f, 0f, 0f), 1f);

						Model.GoodsProvider.Item item = provider.inventory.Find(i => !string.IsNullOrEmpty(i.armor.locked));

						// If no such item exists, the error is logged and the preference stays
						// unset, so the horse branch remains eligible.
						if (item == null) 
						{
							Debug.LogError("Item is null");
							return;
						}
						dialog.ShowItemReward(item);

						prefs.SetInt("IsHorseShown", 1);
						prefs.Save();
					});
				}
				else
				{
					ControlDialogPrizeTournament dialog = MonoBeahaviourExtension.Instantiate<ControlDialogPrizeTournament>(tournamentPrizePrefab);
					dialog.Init(results, ability, isFirstTime);
					dialog.handler = mapView.gameObject;
					Utils.SetParent(dialog.transform, transform);
					iTween.ScaleFrom(dialog.gameObject, new Vector3(0f, 0f, 0f), 1f);
					
				}
			}
			
		
		});
	}
	
	void OnBack() 
	{
		// Back is ignored while the camera fade blocks input, so it cannot interrupt a transition.
		if (!CameraFade.Instance.IsInputBlocked())
		{
			CD.OnMenu();
		}
	}
	
	protected void OnReturn()
	{
		CD.OnPve();
	}
	
	void OnShowPrizeAfterTournament()
	{
		int currentTournament = CD.player.personalSettings.GetTournament();
		
		// set new tournament
		CD.player.personalSettings.SetTournament(6);
		
		// Builds results from an empty round result and an empty ability, and runs the
		// after-tournament flow as a first completion.
		Model.TournamentResultsServerGame results = new Model.TournamentResultsServerGame(new Model.RoundFinishResult());
		
		ShowMapViewAfterTournament(results, new Model.Abilities.Ability(string.Empty, 0), true);
	}
	
	public class Response
	{
		public Model.PlayerProfile playerProfile;
	}
}
