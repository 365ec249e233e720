/*
 * Shows the PvP tournament screen for one of three tournaments: the regular league one, the daily
 * one in event mode or the country one in country mode, always chosen through GetTournament from
 * those flags. Awake subscribes to the player-update and tournament-info events and records the
 * fight button's sword and shine positions; closing, going back and destruction unsubscribe. Init
 * loads statistics, prizes and the view and shows the rules once. Fight handlers start a battle
 * through CD.serverGame when allowed, or report a finished tournament, and play a stamina
 * animation that AnimationReturn resets.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ControlDialogServerStatisticsView : ControlDialog
{
    public DialogSettings dialogSettingsPrefab;
    public UIButtonCustom tournamentTabButtonPrefab;
    public LayoutGrid tournamentsTabBar;
    public ControlTournamentDescription tournamentDescription;
    public ControlServerStatistics statistics;
    public StaminaBar pvpBar;
    public GameObject prizeBar;
    public Price[] prizeItems;
    
    string career;
    bool eventMode = false;
    bool countryMode = false;

    public GameObject[] leagueIcons;


    public GameObject bigStaminaIcon;
    GameObject staminaIcon;
    
    public GameObject fightButtonCenter;
    public GameObject[] sword, shine;


    /// <summary>
    /// Starting local x of up to two shine and sword objects, used to restore the swords and offset
    /// the shines.
    /// </summary>
    float[] startShinePos = new float[2];
    float[] startSwordPos = new float[2];

    public override void Awake()
    {
        base.Awake();
        CD.updatePlayer += UpdateView;
        ControlTournamentDescription.updateInfo += FullUpdate;

        // sword is indexed by the shine position, so it needs at least as many entries as shine,
        // and shine may have at most two to fit these arrays.
        int ind = 0;
        foreach (GameObject shineFight in shine)
        {
            startShinePos[ind] = shineFight.transform.localPosition.x;
            startSwordPos[ind] = sword[ind].transform.localPosition.x;
            ind ++;
        }
    }

    /// <summary>
    /// Removing a handler that is no longer attached has no effect, so this and OnDestroy may both
    /// run after OnBack.
    /// </summary>
    protected override void OnDialogClose()
    {
        CD.updatePlayer -= UpdateView;
        ControlTournamentDescription.updateInfo -= FullUpdate;
        base.OnDialogClose();
    }

    void OnDestroy()
    {
        CD.updatePlayer -= UpdateView;
        ControlTournamentDescription.updateInfo -= FullUpdate;
    }

    /// <summary>
    /// eventMode or countryMode must be set before this runs, since every GetTournament call reads
    /// them. Without a tournament the fight buttons are disabled instead of loading statistics; the
    /// rules dialog opens only when no tutorial is active and the player's setting says it has not
    /// been shown, and that setting is then stored.
    /// </summary>
    public void Init()
    {        
        career = CD.player.career;
        if (GetTournament() != null)
        {
            statistics.Init(GetTournament().tournament.id);
        }
        else
        {
            statistics.EnableFightButtons(false);
        }

        InitPrizes();
        UpdateView();

        if (TutorialManager.GetInstance().activeTutorial == null && GetTournament() != null)
        {
            if (!CD.player.personalSettings.IsShowPvpRules() )
            {
                OnRules();
                CD.player.personalSettings.SetShowPvpRules();
            }
        }
    }

    /// <summary>
    /// Neither mode flag is cleared anywhere in this class, so the chosen mode lasts for this
    /// dialog's lifetime.
    /// </summary>
    public void InitEventMode()
    {
        eventMode = true;
        Init();
        UpdateStatistics();
    }
    
    public void InitCountryMode()
    {
        countryMode = true;
        Init();
        UpdateStatistics();
    }
    
    
    /// <summary>
    /// Event mode wins if both flags are set; with neither, the regular league tournament is
    /// returned.
    /// </summary>
    Lobby.Tournament GetTournament()
    {
        if (eventMode)
            return CD.player.league.dailyTournament;
        if (countryMode)
        {
            return CD.player.league.countryTournament;
        }
    
        return CD.player.league.tournament;
    }

    public void FullUpdate()
    {
        // Unity's overloaded equality reports a destroyed component as null, so a static
        // updateInfo event reaching a destroyed dialog stops here.
        if (this == null)
            return;
        
        Init();
        UpdateStatistics();
    }

    public void UpdateStatistics()
    {
        if (statistics!=null && GetTournament() != null)
        {
            statistics.UpdateStatistics(GetTournament().tournament.id);
        }
    }

    Lobby.Tournament lastTournament = null;
    void UpdateView()
    {
        // Statistics are refreshed only when the tournament id changed since the previous view;
        // the first call just records lastTournament, because Init already loaded statistics.
        if (lastTournament != null)
        {
            if (lastTournament.tournament.id != GetTournament().tournament.id)
            {                               
                UpdateStatistics();
            }
        }

        CD.SceneChange(ScreenType.pvp);
        lastTournament = GetTournament();
        tournamentDescription.StartClock(GetTournament());        
        // The league icon comes from the regular tournament's description in every mode.
        SetLeague(CD.player.league.tournament.description.league);

        AnimationReturn();
    }
    
    void OnFightPrepared()
    {
    }
    
    void OnBack()
    {
        // Event and country dialogs ask their owner to close through the CloseEventDialog event;
        // the regular view runs the map tutorial check and closes the scene.
        if (eventMode || countryMode)
        {
            RaiseEvent(this, "CloseEventDialog");
        }
        else
        {
            TutorialManager.GetInstance().Check(
                                FindObjectOfType(typeof(ControlDialogMapView)) as ControlDialogMapView);            
            CD.OnCloseCurrentScene();
        }
        
        // Unsubscribing here stops later player updates from redrawing a view that has been left.
        CD.updatePlayer -= UpdateView;
        ControlTournamentDescription.updateInfo -= FullUpdate;

    }   
    
    void InitPrizes()
    {
        
        Log.TODO("TODO init prizes!");
        // Starts empty so a missing tournament hides the prize bar and every prize slot.
        List<Lobby.TournamentPrize> prizesList = new List<Lobby.TournamentPrize>();
        if (GetTournament() != null)
        {
            prizesList = GetTournament().description.prizes;
        }


        if (prizesList.Count == 0) 
        {
            prizeBar.SetActiveRecursively(false);
        }
        else
        {
            prizeBar.SetActiveRecursively(true);
        }
        
        // Slot i shows prize i; slots past the prize count are hidden, and prizes past the slot
        // count are not shown.
        for (int i = 0; i < prizeItems.Length; i++)
        {
            if (i >= prizesList.Count)
            {
                prizeItems[i].gameObject.SetActiveRecursively(false);
            } 
            else
            {
                
                prizeItems[i].gameObject.SetActiveRecursively(true);
                // Gold is a percentage of the player's maxGold: 10 percent of 5000 gives 500.
                prizeItems[i].SetPrice(prizesList[i].goldPercent*CD.player.maxGold/100, prizesList[i].crystals);  
                LayoutGrid grid = prizeItems[i].GetComponentInChildren<LayoutGrid>();
                if (grid!=null)
                {
                 
                    // One column when either gold or crystals is zero, two when both are present;
                    // 500 gold and 0 crystals gives 1.
                    grid.columnCount = ((prizesList[i].goldPercent*CD.player.maxGold/100) == 0 || (prizesList[i].crystals== 0)) ? 1:2;
                    grid.Refresh();
                }
                    
                
            }
        }
    }
    
    void OnItemBuyOk()
    {
        Debug.LogError("WTF OnItemBuyOk");
    }

    void OnSyncFight()
    {
        // A fight needs CanFight from statistics and an unfinished tournament; when CanFight is
        // false on a running tournament nothing happens. The message box is parented to this
        // dialog.
        if (statistics.CanFight() && !GetTournament().IsEnded())
        {
            CD.serverGame.OnPvpBattle(true, GetTournament(), string.Empty);
            UsedStaminaAnimation();
        } else if (GetTournament().IsEnded())
        {
            DialogMessageBox dlg = DialogMessageBox.ShowMessage(Locale.T("tournament_already_finished"));
            dlg.transform.parent = transform;
        }
    }

    void OnNonSyncFight()
    {
        if (statistics.CanFight() && !GetTournament().IsEnded())
        {
            CD.serverGame.OnPvpBattle(false, GetTournament(), string.Empty);
            UsedStaminaAnimation();
        } else if (GetTournament().IsEnded())
        {
            DialogMessageBox dlg = DialogMessageBox.ShowMessage(Locale.T("tournament_already_finished"));
            dlg.transform.parent = transform;
        }
    }

    public void SetLeague(int league)
    {
        int ind = 0;
        foreach (GameObject icon in leagueIcons)
        {
            // Leagues count from 1: league 1 shows leagueIcons[0] and hides the rest, and a league
            // outside the array hides every icon.
            icon.SetActive(ind == (league - 1));
            ind ++; 
        }
    }

    void OnNonSyncBotFight()
    {
        if (statistics.CanFight() && !GetTournament().IsEnded())
        {

            CD.serverGame.OnNonSyncBotBattle(GetTournament());
            UsedStaminaAnimation();
        }
        else if (GetTournament().IsEnded())
        {
            DialogMessageBox dlg = DialogMessageBox.ShowMessage(Locale.T("tournament_already_finished"));
            dlg.transform.parent = transform;
        }
    }

    protected bool CheckEnergy()
    {
        if (CD.player.staminaPvp.isExpired())
        {
            return false;
        }
        return true;
    }
    
    void UsedStaminaAnimation()
    {
        if (fightButtonCenter == null)
            return;
        
        // Resetting first lets a repeated fight start the animation from the idle pose.
        AnimationReturn();

        // Only with unexpired PvP stamina: the button turns from 40 to 0 degrees in 0.5 s, then
        // the swords move 5 units apart in local x over the next 0.5 s.
        if (CheckEnergy())
        {
            iTween.RotateTo(fightButtonCenter, iTween.Hash("z", 0, "time", .5f, "easeType", iTween.EaseType.linear));
            iTween.MoveBy(sword[0], iTween.Hash("x", -5, "time", .5f, "easeType", iTween.EaseType.linear,"delay",0.5, "isLocal", true));
            iTween.MoveBy(sword[1], iTween.Hash("x", 5, "time", .5f, "easeType", iTween.EaseType.linear, "delay", 0.5, "isLocal", true));
            StartCoroutine(ShineAnimation());
        }
    }

    IEnumerator ShineAnimation()
    {
        // Waits out the swords' delay; the shine tweens then run from this point: move 15 right
        // over 1 s and grow to 2x over 2 s, at 2 s stretch to 3 by 4 and rotate to 180 in 0.3 s,
        // and at 2.3 s shrink to zero in 0.1 s, ending 2.4 s in.
        yield return new WaitForSeconds(0.5f);
        int ind = 0;
        foreach (GameObject shineObject in shine)
        {
            iTween.MoveTo(shineObject, iTween.Hash("x", startShinePos[ind] + 15f, "time", 1f,
                                          "easeType", iTween.EaseType.linear, "islocal", true, "loopType", iTween.LoopType.none));

            iTween.ScaleTo(shineObject, iTween.Hash("x", 2, "y", 2, "time", 2f,
                                           "easeType", iTween.EaseType.linear, "loopType", iTween.LoopType.none));

            iTween.ScaleTo(shineObject, iTween.Hash("x", 3, "y", 4, "time", 0.3f, 
                                           "easeType", iTween.EaseType.easeInExpo, "loopType", iTween.LoopType.none, "delay", 2));

            iTween.RotateTo(shineObject, iTween.Hash("z", 180, "time", 0.3f, 
                                             "easeType", iTween.EaseType.easeInExpo, "loopType", iTween.LoopType.none, "delay", 2));

            iTween.ScaleTo(shineObject, iTween.Hash("x", 0, "y", 0, "time", 0.1f,
                                           "easeType", iTween.EaseType.easeInExpo, "loopType", iTween.LoopType.none, "delay", 2.3f));


        }
    }


    public void AnimationReturn()
    {
        if (fightButtonCenter == null)
            return;
        
        // Running tweens are stopped first, then zero-time tweens snap everything to the idle
        // pose: shines to a fixed local x at zero scale rather than their recorded start, the
        // button to 40 degrees and the swords to their recorded x.
        iTween.Stop(fightButtonCenter);
        iTween.Stop(sword[0]);
        iTween.Stop(sword[1]);
        foreach (GameObject shineObject in shine)
        {
            iTween.Stop(shineObject);
            iTween.MoveTo(shineObject, iTween.Hash("x", -5.412753f, "time", 0f, "islocal", true));
            iTween.ScaleTo(shineObject, iTween.Hash("x", 0, "y", 0, "time", 0.0f));
        }

        iTween.RotateTo(fightButtonCenter, iTween.Hash("z", 40, "time", 0.0f, "easeType", iTween.EaseType.linear, "delay", 0));
        iTween.MoveTo(sword[0], iTween.Hash("x", startSwordPos[0], "time", 0f, "easeType", iTween.EaseType.linear, "isLocal", true));
        iTween.MoveTo(sword[1], iTween.Hash("x", startSwordPos[1], "time", 0f, "easeType", iTween.EaseType.linear, "isLocal", true));
    }
    
    void OnRules()
    {
        string text = GetTournament().description.description;
            
        // A '#' marks league rules: every '#' is removed, the first line becomes the caption and
        // each occurrence of that line's text is removed from the body; "#Rules\nWin" gives
        // caption "Rules" and body "\nWin".
        if (text.Contains("#"))
        {
            if (GetTournament().description.leagueInfos == null)
            {
                // Without leagueInfos the rules dialog cannot be filled, so only an error is
                // logged and no dialog opens.
                Debug.LogError("GetTournament().description.leagueInfos == null");
                return;
            }
            
            string plainText = text.Replace("#", string.Empty);
            string[] lines = plainText.Split('\n');
            string desc = plainText.Replace(lines[0], string.Empty);
            string caption = lines[0];
            
            
            DialogMessageBox dlg = DialogMessageBox.ShowMessage("Gui/Dialogs/DialogLeagueRules", gameObject,desc);
            dlg.caption.Text = caption;
            DialogLeagueRules rules = dlg.GetComponentInChildren<DialogLeagueRules>();
            rules.Init( GetTournament().description.leagueInfos);
        }
        else
        {
            DialogMessageBox.ShowMessage("Gui/Dialogs/DialogDiscription",gameObject, text);
        }
    }
}
