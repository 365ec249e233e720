/*
 * Drives the main menu screen's buttons, two mutually exclusive toolbars and a credits panel,
 * fading them with iTween. Start hides every toolbar, button and the credits. The On* handlers
 * then toggle them, and each hide fades alpha to zero and calls a Disable* method by name on
 * completion, so a panel stays active until its fade ends. Play, guest play, quit and
 * invalid-resolution handlers pass events upward through RaiseEvent by name. OnLogin subscribes to
 * the login event, and both a failed login and closing the dialog remove that subscription.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ControlDialogMainMenuView : ControlDialog
{
    public GameObject infoToolbar;
    public GameObject gameCenterToolbar;
    public GameObject credits;

    public GameObject internalAchievementsButton;
    public GameObject playButton;
    public GameObject loginButton;
    public GameObject guestPlayButton;

    public UIButtonCustom gameCenterButton;
    public UIButtonCustom careerButton;
    public UIButtonCustom infoButton;

    public ControlDialog selectModePrefab;
    public ControlDialog selectModeWithoutPVPPrefab;

    public ControlDialogFriends friendsPrefab;
    
    protected ControlDialog dialog;
    
    public GameObject newLabel;

    public SpriteTiledCenter background;

    public Transform blackPoint;

    private bool animating = false;

    private List<Model.OfflineResult> offlineResults = new List<Model.OfflineResult>();

    public override void Awake()
    {
        base.Awake();
        // Widens the tiled background by the screen width beyond 960 pixels; a 1136-wide screen
        // adds 176 to its width.
        if (Screen.width > 960)
        {
            background.width += (Screen.width - 960);
            background.Refresh();
        }
    }

    public override void Start()
    {
        base.Start();
        gameCenterToolbar.SetActiveRecursively(false);

        gameCenterButton.gameObject.SetActiveRecursively(false);

        careerButton.Text = string.Empty;
        careerButton.gameObject.SetActiveRecursively(false);

        // Setting credits to alpha zero makes the first OnShowCredits fade in from transparent.
        Utils.SetAlpha(credits, 0.0f, true);

        infoToolbar.SetActiveRecursively(false);
        gameCenterToolbar.SetActiveRecursively(false);
        credits.SetActiveRecursively(false);

        playButton.SetActiveRecursively(false);
        loginButton.SetActiveRecursively(false);
        guestPlayButton.SetActiveRecursively(false);
    }

    private void OnDidLogin(string lineId)
    {
    }

    private void OnLoginFailed(string lineId)
    {
        Debug.Log("Failed login with Line id: " + lineId);
        
        // A failed login hides play and career and offers the login button again.
        playButton.SetActiveRecursively(false);
        loginButton.SetActiveRecursively(true);
        careerButton.gameObject.SetActiveRecursively(false);

        Line.OnDidLogin -= OnDidLogin;
    }

    void ShowOfflinePrizes()
    {
        // The collected results are handed over and then replaced with a fresh list, so the handed
        // list is not modified later and the same results are not shown twice.
        CD.serverGame.ShowOfflinePrizeDialog(offlineResults, gameObject);
        offlineResults = new List<Model.OfflineResult>();
    }

    void OnLogin()
    {
        Line.OnDidLogin += OnDidLogin;
        Debug.Log("Line login as LINE User");
        CD.core.LoginAsLineUser();
    }

    void OnNickUpdated()
    {
        Debug.LogError("TODO rewrite settings dialog");
    }

    void OnGuestPlay()
    {
        // Both play paths scale blackPoint to 1 before raising OnGame.
        blackPoint.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        RaiseEvent(this, "OnGame");
    }

    void OnPlay()
    {
        blackPoint.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        RaiseEvent(this, "OnGame");
    }

    void OnInvalidResolution()
    {
        RaiseEvent(this, "OnMainMenu");
    }

    void OnQuit()
    {
        RaiseEvent(this, "OnQuit");
    }
    
    void OnInfo()
    {
	    // Opening one toolbar hides the other, and pressing the button of the open one hides it.
	    if(infoToolbar.active) {
			HideInfoToolbar();
		} else {
			ShowInfoToolbar();		
			HideGameCenterToolbar();
		}
    }

    void OnGameCenter()
    {
		if(gameCenterToolbar.active) {
			HideGameCenterToolbar();
		} else {
			ShowGameCenterToolbar();		
			HideInfoToolbar();			
		}
    }
	
	void ShowGameCenterToolbar() {
		// Stops any running fade first, so a pending hide cannot call DisableGameCenterToolbar
		// after the toolbar has been shown again.
		iTween.Stop(gameCenterToolbar);
		
		gameCenterToolbar.SetActiveRecursively(true);
		iTween.ColorTo(gameCenterToolbar, iTween.Hash("a", 1.0f, "time", 0.3f));
	}
	
	void HideGameCenterToolbar() {
		
		// Hiding an inactive toolbar returns at once, which lets OnInfo and OnShowCredits hide
		// without checking first.
		if(!gameCenterToolbar.active) {
			return;
		}
		
		iTween.Stop(gameCenterToolbar);
		
		// Fades to alpha 0 over 0.3 seconds, after which DisableGameCenterToolbar runs on this
		// object by name and deactivates the toolbar.
		iTween.ColorTo(gameCenterToolbar, iTween.Hash("a", 0.0f, "time", 0.3f, "oncompletetarget", gameObject, "oncomplete", "DisableGameCenterToolbar"));
	}
	
	void ShowInfoToolbar() {
		iTween.Stop(infoToolbar);
		
		infoToolbar.SetActiveRecursively(true);
		iTween.ColorTo(infoToolbar, iTween.Hash("a", 1.0f, "time", 0.3f));		
	}
	

	void HideInfoToolbar() {
		
		if(!infoToolbar.active) {
			return;
		}
		
		iTween.Stop(infoToolbar);
		
		// Same pattern as the game center toolbar: the toolbar stays active until
		// DisableInfoToolbar runs at the end of the fade.
		iTween.ColorTo(infoToolbar, iTween.Hash("a", 0.0f, "time", 0.3f, "oncompletetarget", gameObject, "oncomplete", "DisableInfoToolbar"));
	}

    void OnFacebook()
    {
        Debug.Log("OnFacebook");
    }

    void OnShowCredits()
    {
		HideInfoToolbar();
		
	    credits.SetActiveRecursively(true);
	    iTween.ColorTo(credits, iTween.Hash("a", 1.0f, "time", 0.3f));	    
        // While the credits show, the background is parented under them. OnHideCredits moves it
        // back under this object before the fade-out starts.
        Utils.SetParent(background.transform, credits.transform);
    }

    void OnHideCredits()
    {
		// Hiding credits that are not active does nothing, so the background is not reparented
		// twice.
		if(!credits.active) {
			return;
		}
		
        Utils.SetParent(background.transform, transform);
        
	    iTween.ColorTo(credits, iTween.Hash("a", 0.0f, "time", 0.3f, "oncompletetarget", gameObject, "oncomplete", "DisableCredits"));
    }
    
    void DisableCredits()
    {
	    credits.SetActiveRecursively(false);
    }
    
    void DisableGameCenterToolbar() {	    
	    gameCenterToolbar.SetActiveRecursively(false);		
    }
    
    void DisableInfoToolbar() {	    
	    infoToolbar.SetActiveRecursively(false);		
    }
    
    void OnWakeupLink()
    {
        Application.OpenURL("http://velritec.com");
    }

    /// <summary>
    /// Closes and forgets the tracked child dialog; calling it with none open does nothing.
    /// </summary>
    public void CloseCurrentDialog()
    {
        if (dialog != null)
        {
            dialog.CloseDialog();
            dialog = null;
        }
    }

    protected override void OnDialogClose()
    {
        // Removes the handler that OnLogin added, before the base close runs.
        Line.OnDidLogin -= OnDidLogin;
        base.OnDialogClose();
    }

    void OnHelp()
    {
		HideInfoToolbar();
        Application.OpenURL("http://support.weldefen.jp/lg/jp/help/qanda/index.nhn?gameid=SJLGSHAKE_JPN_QANDA");
    }

    void OnAchievementsTable()
    {
        var prefab = Resources.Load("Prefabs/AchievementsTable");
        var instance = (GameObject)Instantiate(prefab);
        Utils.SetParent(instance.transform, transform);
        Debug.Log("ONACHIEVMENTSTBLE" + instance.ToString());
    }

    void SetLowMemoryDebug()
    {
        // Reports the low-memory flag together with the system and graphics memory sizes in a
        // message box.
        DialogMessageBox.ShowMessage("Set low memory mode " + MemoryManager.isLowMemoryDevice() + "\n Memory system size is "
            + SystemInfo.systemMemorySize + "\n Memory graphics size is " + SystemInfo.graphicsMemorySize);
    }
    
    private class Request {
		public int slot;
		public string ticket;
		
		public string playerLocale;
		public string playerCountry;
		public string playerPlatform;		
    }
}
