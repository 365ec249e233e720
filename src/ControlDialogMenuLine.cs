/*
 * Runs the main menu line. On Start it subscribes UpdateView to CD.updatePlayer and slides
 * moveToDown down 190 units, undoing the upward shift from Awake; when that tween ends it starts
 * the caption path animations. UpdateView shows or hides a server-driven banner and starts a
 * coroutine that counts down its remaining time. OnBanner maps the banner's action string to a
 * screen, saving a shop tab before opening it. Tournament actions open PvE and hook CampaignLoad
 * to the end of level loading, and CampaignLoad then polls for a scene object and opens the
 * matching tournament.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class ControlDialogMenuLine : ControlDialog
{
    public ControlDialogRanking rankingPrefab;

    public ControlDialog settingsPrefab;
    public ControlDialogGatchaSelector gatchaPrefab;

    public TopBarStats stats;

    public GameObject bannerClockSprite;
    public SpriteText bannerTime;
    public Sprite banner;
    public UIButtonCustom bannerButton;

    public GameObject moveToDown;
    public UIButtonCustom duelFightLightning;
    private bool isOpen = false;
    public MovingOnPathTween[] animations;
    public Transform moveToDownAncorPos;
    public ControlDialogGatchaSelector windowGatchaPrefab;

    public GameObject gatchaButton;
    public GameObject gatchaCubeIcon;

    private bool mortalCombat;
    private ControlDialogMapView map;
    private DateTime bannerEndTime;

    public override void Awake()
    {
        base.Awake();

        // Raised 190 units here so Start's MoveBy of -190 over 2 seconds brings the block back to
        // its scene position.
        moveToDown.transform.position += new Vector3(0f, 190f, 0f);
    }

    public override void Start()
    {
        // Subscribed before the first UpdateView call, and removed again in both OnDialogClose and
        // OnDestroy.
        CD.updatePlayer += UpdateView;
        
        base.Start();

        // CaptionAnimationStart is called by name on this object when the slide finishes.
        iTween.MoveBy(moveToDown, iTween.Hash("amount", new Vector3(0f, -190f, 0f), "time", 2, "oncomplete", "CaptionAnimationStart", "onCompleteTarget", gameObject));

        UpdateView();

        Analytics.Instance.google.LogScreen("Main Menu");
        UpdateGatchaCubeIcon();
        // This only ever turns the button on; when the feature is off, the button keeps whatever
        // state the prefab gave it.
        if(FeatureUpdateManager.Gatcha)
        {
            gatchaButton.SetActiveRecursively(FeatureUpdateManager.Gatcha);
        }
    }

    void UpdateGatchaCubeIcon()
    {
        gatchaCubeIcon.GetComponent<SpriteRenderer>().sprite = GatchaTimer.GetCubeIconSprite();
    }

    public void CaptionAnimationStart()
    {
        foreach ( var animation in animations )
        {
            if ( animation.pathRootPos != null )
            {
                // Moves each path root by minus the anchor's local y; with the anchor at y 40, a
                // root at 100 moves to 60. Animations without a path root are skipped.
                animation.pathRootPos.transform.localPosition -= new Vector3( 0, moveToDownAncorPos.transform.localPosition.y, 0 );
                animation.MoveOnPath();
            }
        }
    }

    void CheckUseRealNameTerms()
    {
        Preferences preferences = Model.CommonSettings.Get.GetPrefs();
        // The notice shows once: after the message the preference is saved as true, so later calls
        // do nothing. Accounts that are not authorized never see it.
        if (CD.core.isAccountAuthorized &&
            !preferences.GetBool("use_nick_term_menu"))
        {
            DialogMessageBox.ShowMessage(gameObject, Locale.T("use_nick_term"));

            preferences.SetBool("use_nick_term_menu", true);
            preferences.Save();
        }
    }
    
    void UpdateView()
    {
        // There are three cases. A banner with an action is clickable. A banner without an action
        // shows but ignores clicks. No banner hides it. Both visible cases load the image from its
        // URL and start the clock.
        if(CD.player.events != null &&
           CD.player.events.banner != null &&
           CD.player.sync.events.banner.action != null)
        {
            bannerButton.controlIsEnabled = true;
            banner.gameObject.SetActive(true);
            StartCoroutine(Utils.UpdateSprite(banner, CD.player.events.banner.imageUrl));
            StartCoroutine(BannerClock());
        } 
        else if (CD.player.events != null &&
                 CD.player.events.banner != null &&
                 CD.player.sync.events.banner.action == null)
        {
            bannerButton.controlIsEnabled = false; // block banner click if no action were set
            banner.gameObject.SetActive(true);
            StartCoroutine(Utils.UpdateSprite(banner, CD.player.events.banner.imageUrl));
            StartCoroutine(BannerClock());
        }
        else
        {
            bannerButton.controlIsEnabled = false; // block banner click if no action were set
            banner.gameObject.SetActive(false);
        }
        // The stats bar is refreshed in every case, whatever happens to the banner.
        stats.UpdateView();
    }
        
    private IEnumerator BannerClock()
    {
        // showTimer controls only whether the clock icon and text are visible; the countdown loop
        // runs either way.
        if(CD.player.events.banner.showTimer)
        {
            bannerClockSprite.SetActive(true);
            bannerTime.gameObject.SetActive(true);
        }
        else
        {
            bannerClockSprite.SetActive(false);
            bannerTime.gameObject.SetActive(false);
        }
        // remainTime is read as minutes from now; a value of 90 sets the end 1.5 hours ahead. The
        // end is stored in bannerEndTime for UpdateBannerTime.
        var endTime = DateTime.Now + TimeSpan.FromMinutes(CD.player.sync.events.banner.remainTime);
        bannerEndTime = endTime;
           
        // Refreshes the text at once and then every 60 seconds until the end passes. Afterwards
        // the clock icon is hidden and the text cleared.
        while(endTime > DateTime.Now)
        {
            UpdateBannerTime();
            yield return new WaitForSeconds(60.0f);
        }
        bannerClockSprite.SetActive(false);
        bannerTime.Text = string.Empty;
    }

    private void UpdateBannerTime()
    {
        // Formats the time left until the end time; for example 1500 minutes gives "1d 1h", and 90 gives "1h 30m", since
        // days hide minutes.
        TimeSpan span = bannerEndTime - DateTime.Now;
        string str = string.Empty;
        str += (span.Days != 0 ? string.Format("{0:0}" + Locale.T("days_as_d") + " ", span.Days) : string.Empty);
        // Hours appear whenever days are nonzero, even at zero, so 1440 minutes gives "1d 0h" with
        // the localized suffixes.
        str += ((span.Days != 0) || ((span.Days == 0) && (span.Hours != 0)) ? string.Format("{0:0}" + Locale.T("hours_as_h") + " ", span.Hours): string.Empty );
        str += (span.Days == 0 ? string.Format("{0:0}" + Locale.T("minutes_as_m") + " ",span.Minutes) : string.Empty );
        bannerTime.Text = str;
    }
    
    void OnPve()
    {
        CD.OnPve();
    }

    void OnPvp()
    {
        CD.OnPvp();
    }

    void OnFriends()
    {
        CD.OnFriends();
    }
        
    void OnInvite()
    {
        CD.OnFriendsInvite();
    }

	void OnSettings() {
     	// The settings dialog is created inside the callback passed to FadeOutIn rather than
     	// immediately.
     	CameraFade.Instance.FadeOutIn(delegate() {
    		ControlDialog dialog = (ControlDialog)Instantiate(settingsPrefab);
       		dialog.transform.parent = transform;
    	});
    }
    
    void OnGatcha()
    {
        // The feature flag is checked again at click time, so the handler does nothing while the
        // feature is off.
        if(FeatureUpdateManager.Gatcha)
        {
            ControlDialogGatchaSelector dialog = (ControlDialogGatchaSelector)Instantiate(gatchaPrefab);
            dialog.transform.parent = transform;
            dialog.handler = gameObject;
            // The selector is parented here and given this object as its handler before
            // OnGatchaWindowChoice runs.
            dialog.OnGatchaWindowChoice();
        }
    }
	
	void OnBanner() {

        // Clicks are ignored when the synced events, banner or action is missing.
        if(CD.player.sync.events == null || CD.player.sync.events.banner == null || CD.player.sync.events.banner.action == null)
        {
            return;
        }

	    // Each shop case opens the profile, saves the tab the shop should open on, then looks up
	    // the profile selector in the scene and asks it to open that shop. If no selector is
	    // found, only the saved tab remains. Armor uses tab 3, and the other item shops use their
	    // Armor.Type value cast to int.
	    switch (CD.player.sync.events.banner.action)
        {
            case "Shop/Items/Armor":
                CD.OnProfile();
                ControlDialogArmorShopModal.SaveTab(3);
                ControlDialogProfileSelector profileSelector = (ControlDialogProfileSelector)FindObjectOfType(typeof(ControlDialogProfileSelector));     
                if(profileSelector != null)
                {
                    profileSelector.ShowShopsDialog((s) => { s.OnArmorShop(); });                
                }
                break;
            case "Shop/Items/Lance":
                CD.OnProfile();
                ControlDialogArmorShopModal.SaveTab((int)Model.Armor.Type.Lance);
                profileSelector = (ControlDialogProfileSelector)FindObjectOfType(typeof(ControlDialogProfileSelector));      
                if(profileSelector != null)
                {
                    profileSelector.ShowShopsDialog((s) => { s.OnArmorShop(); });                
                }
                break;
            case "Shop/Items/Horse":
                CD.OnProfile();
                ControlDialogArmorShopModal.SaveTab((int)Model.Armor.Type.Horse);
                profileSelector = (ControlDialogProfileSelector)FindObjectOfType(typeof(ControlDialogProfileSelector));      
                if(profileSelector != null)
                {
                    profileSelector.ShowShopsDialog((s) => { s.OnArmorShop(); });                
                }
                break;
            case "Shop/Items/Shield":
                CD.OnProfile();
                ControlDialogArmorShopModal.SaveTab((int)Model.Armor.Type.Shield);
                profileSelector = (ControlDialogProfileSelector)FindObjectOfType(typeof(ControlDialogProfileSelector));      
                if(profileSelector != null)
                {
                    profileSelector.ShowShopsDialog((s) => { s.OnArmorShop(); });                
                }
                break;
            case "Shop/Magic/Offensive":
                CD.OnProfile();
                ControlDialogAbilitiesGroupContainer.SaveTab(2);
                profileSelector = (ControlDialogProfileSelector)FindObjectOfType(typeof(ControlDialogProfileSelector));      
                if(profileSelector != null)
                {
                    profileSelector.ShowShopsDialog((s) => { s.OnMagicShop(); });                
                }
                break;
            case "Shop/Magic/Deffensive":
                CD.OnProfile();
                ControlDialogAbilitiesGroupContainer.SaveTab(1);
                profileSelector = (ControlDialogProfileSelector)FindObjectOfType(typeof(ControlDialogProfileSelector));      
                if(profileSelector != null)
                {
                    profileSelector.ShowShopsDialog((s) => { s.OnMagicShop(); });                
                }
                break;
            case "Shop/Amulets/Doublers":
                CD.OnProfile();
                DialogServerShopModal.SaveTab(TopMenuMODE.Buff, 1);
                profileSelector = (ControlDialogProfileSelector)FindObjectOfType(typeof(ControlDialogProfileSelector));      
                if(profileSelector != null)
                {
                    profileSelector.ShowShopsDialog((s) => { s.OnBuffShop(); });                
                }
            break;
            case "Shop/Amulets/Bonuses":
                CD.OnProfile();
                DialogServerShopModal.SaveTab(TopMenuMODE.Buff, 0);
                profileSelector = (ControlDialogProfileSelector)FindObjectOfType(typeof(ControlDialogProfileSelector));      
                if(profileSelector != null)
                {
                    profileSelector.ShowShopsDialog((s) => { s.OnBuffShop(); });                
                }
            break;
            case "Shop/Ruby":
                // Ruby and gold share the gold shop, told apart by tab 1 and tab 0, which are the
                // same tabs OnCrystalsShop and OnGoldShop save.
                DialogServerShopModal.SaveTab(TopMenuMODE.Gold, 1);
                CD.OnGoldShop();
                break;
            case "Shop/Gold":
                DialogServerShopModal.SaveTab(TopMenuMODE.Gold, 0);
                CD.OnGoldShop();
                break;	   
			case "Tournament/Friends":
				CD.OnFriends();
				break;
			case "Tournament/Duels":
				CD.OnPvp();
				break;
			case "Tournament/MortalCombat":
				// Acts only when the player has that tournament: PvE opens and CampaignLoad is
				// queued for the end of the level load. Without the tournament the click does
				// nothing.
				if(CD.player.league.dailyTournament != null)
				{
                CD.OnPve();
					ControlDialog.onEndLoadLevel += CampaignLoad;
				}
				break;
			case "Tournament/Country":
				if(CD.player.league.countryTournament != null)
				{
                CD.OnPve();
					ControlDialog.onEndLoadLevel += CampaignLoad;
				}
				break;
	        case "Campaign":
	            CD.OnPve();
	            break;
            default:
                break;
        }
	}

    void CampaignLoad()
    {
        // The handler stays subscribed until a ControlDialogMapView is found, then removes itself
        // so the tournament opens once.
        var map = (ControlDialogMapView)FindObjectOfType(typeof(ControlDialogMapView));
        if (map  != null)
        {
            ControlDialog.onEndLoadLevel -= CampaignLoad;
            // The action is read again here, at load time, rather than captured when the banner
            // was clicked.
            string action = CD.player.sync.events.banner.action;
            if( action == "Tournament/MortalCombat" )
            {
                // The coroutine is started on the CD singleton rather than on this component, so
                // it keeps running after this menu is destroyed.
                CD.Get.StartCoroutine(LoadMortalCombat());
            }
            else if( action == "Tournament/Country")
            {
                CD.Get.StartCoroutine(LoadCountryTournament());
            }
       }
    }

    private IEnumerator LoadMortalCombat()
    {
        ControlDialogEvents menu = (ControlDialogEvents)FindObjectOfType(typeof(ControlDialogEvents));
        // Polls every 0.2 seconds until the events menu exists, then calls OnEvent. There is no
        // timeout.
        while (menu == null)
        {
            menu = (ControlDialogEvents)FindObjectOfType(typeof(ControlDialogEvents));
            yield return new WaitForSeconds(0.2f);
        }
        menu.OnEvent();
    }

    private IEnumerator LoadCountryTournament()
    {
        CountryTournamentButton countryTournamentButton = (CountryTournamentButton)FindObjectOfType(typeof(CountryTournamentButton));
        while(countryTournamentButton == null)
        {
            countryTournamentButton = (CountryTournamentButton)FindObjectOfType(typeof(CountryTournamentButton));
            yield return new WaitForSeconds(0.2f);
        }
        // The country tournament is opened by sending a message by name to the button's object,
        // once the button is found.
        countryTournamentButton.SendMessage("OnCountryTournament");
    }

    void OnProfile()
    {
        CD.OnProfile();
    }
	
	void OnGoldShop() {
		DialogServerShopModal.SaveTab(TopMenuMODE.Gold, 0);
		CD.OnGoldShop();
	}

	void OnCrystalsShop() {
		DialogServerShopModal.SaveTab(TopMenuMODE.Gold, 1);
		CD.OnGoldShop();
	}

    protected override void OnDialogClose()
    {
        // Unsubscribed both here and in OnDestroy; removing a handler that is no longer attached
        // has no effect on a C# event, so both paths may run.
        CD.updatePlayer -= UpdateView;
        base.OnDialogClose();
    }
    
    void OnDestroy()
    {
        CD.updatePlayer -= UpdateView;
    }
    
    void OnExitConfirm()
    {
        // Exiting restarts the game into the "quit" level, which ends the application.
        CD.RestartGame("quit");
    }

    void OnExitCancelled()
    {
    }

    void OnRanking()
    {
        ControlDialogRanking dialog = (ControlDialogRanking)Instantiate(rankingPrefab);
        // The ranking dialog is parented under this menu without a handler.
        dialog.transform.parent = transform;
    }
}
