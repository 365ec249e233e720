/*
 * Runs one campaign town from start to finish. It shows the rival-selection view, loads a
 * tutorial, master or regular battle level for the chosen rival, then saves progress, posts a JSON
 * report and stacks prize, level-up and daily-prize popups from the server reply. The fields
 * tournament, battleIndex, rivalKnight, localResults and tournamentResults carry state between
 * these steps, so Init must run first and OnBattleFinished must run before any popup close
 * handler. Each close handler pops its dialog and calls doCloseDialog, which does nothing until
 * the popup stack is empty. At that point a completed tournament or a new title leads, by level,
 * to the outro, a cutscene or straight to ShowTournamentReward; otherwise the rival view comes
 * back.
 */
using System.Collections.Generic;
using Model;
using static Model.Abilities;
using Model.Statistic;
using UnityEngine;

public class ControlDialogTournament : ControlDialog
{
    public ControlDialogTournamentView tournamentViewPrefab;
    public ControlDialogPrizeCampaign prizePrefab;
    
    protected ControlDialogBattle battle;
    protected ControlDialogPrizeCampaign prizeDialog;
    protected ControlDialogTournamentView tournamentView;
    protected ControlDialog outroDialog;

    /// <summary>
    /// Popup stack; the last entry is the visible one. RefreshDialogs sets z positions from this
    /// order, and doCloseDialog waits until the list is empty.
    /// </summary>
    protected List<Control> popupDialogs = new List<Control>();

    protected Tournament tournament;
    /// <summary>
    /// Index of the current rival in the tournament, taken from player.GetBattleWin in Init or from
    /// the view's selection. Index 4 is the slot the boss quest objectives and the ad check test
    /// against.
    /// </summary>
    protected int battleIndex;
    protected Model.Knight rivalKnight;
    protected Achievement[] achievements;
    /// <summary>
    /// tournamentResults is assigned only inside the server success callback, so it is null until a
    /// reply arrives. localResults is set synchronously in OnBattleFinished.
    /// </summary>
    protected TournamentResultsServerGame tournamentResults;
    protected TournamentResults localResults;
    

    [HideInInspector]
    public TutorialBase armorShopTutorial;
    
    public DialogPrizeLevelupServer levelupMessagePrefab;
    
    protected DialogPrizeLevelupServer levelupMessageDialog;

    
    public DialogDailyPrize dailyPrizePrefab;

    protected DialogDailyPrize dailyPrizeDialog;

    private Ability ability = null;

    private Model.Title title;

    /// <summary>
    /// Static, so every instance shares it; UpdateQuestObjectives builds it on first use.
    /// </summary>
    private static Dictionary<string, int> normalizedCareerObjective;
    
    public void Init(Tournament tournament, Ability ability, Model.Title title)
    {
        // Calling Init again for the same level while the view is still open does nothing. Level 1
        // is the exception and always rebuilds.
        if (this.tournament != null && tournamentView != null && this.tournament.GetLevel() == tournament.GetLevel() && tournament.GetLevel() != 1)
        {
            return;
        }
        this.ability = ability;
        this.tournament = tournament;
        this.title = title;
        Player player = CD.player.personalSettings;
        battleIndex = player.GetBattleWin(tournament.GetLevel());

        // A first-time level-1 player skips the rival view and fights the first rival in the
        // tutorial battle. This happens only while battleIndex is negative and neither tutorial
        // flag reports the tutorial as shown.
        if (tournament.GetLevel() == 1 && battleIndex < 0 && !TutorialManager.IsBattleTutorialShown() && !TutorialManager.IsAllTutorialShown())
        {
            battleIndex = 0;
            rivalKnight = tournament.GetRivals()[0];
            ShowTutorialDialog();
        }
        else
        {
            ShowTournamentDialog();
            
        }
    }

    protected void ShowTournamentDialog()
    {
        // Closing first keeps at most one tournamentView alive at a time.
        CloseTournamentDialog();
        tournamentView = (ControlDialogTournamentView)tournamentViewPrefab.CreateInstance(gameObject);
        tournamentView.Init(tournament, ability, title);
    }

    protected void ReportAchievements()
    {
        // Achievement.ReportAll runs at most once per battle result, because clearing the field
        // turns later calls into no-ops.
        if (achievements != null)
        {
            Achievement.ReportAll();
            achievements = null;
        }
    }

    protected void CloseTournamentDialog()
    {
        if (tournamentView != null)
        {
            tournamentView.CloseDialog();
            tournamentView = null;
        }
    }

    public void OnRivalSelected()
    {
        // The selection is read before CloseTournamentDialog runs at the end of this method, since
        // that call closes and nulls the view.
        battleIndex = tournamentView.GetSelectedIndex();
        rivalKnight = tournamentView.GetSelected();

        Preferences prefs = CD.player.personalSettings.GetPrefs();
        bool spearMasterDefeated = prefs.GetInt("IsMasterOfSpearDefeated") == 1;
        bool shieldMasterDefeated = prefs.GetInt("IsMasterOfShieldDefeated") == 1;
        bool magicMasterDefeated = prefs.GetInt("IsMasterOfMagicDefeated") == 1;
 
        // Checks run in order. Level 1 keeps routing to the tutorial until all tutorials are
        // shown. On level 2, rivals 0, 1 and 2 open the spear, shield and magic master lessons
        // instead of a normal battle.
        if (tournament.GetLevel() == 1 && !TutorialManager.IsAllTutorialShown())
        {
            ShowTutorialDialog();
        }
        else if (tournament.GetLevel() == 2 && battleIndex == 0)
        {
            ShowSpearMasterDialog();
        }
        else if (tournament.GetLevel() == 2 && battleIndex == 1)
        {
            ShowShieldMasterDialog();
        }
        else if (tournament.GetLevel() == 2 && battleIndex == 2)
        {
            ShowMagicMasterDialog();
        }
        else
        {
            ShowBattleDialog();
        }

        CloseTournamentDialog();
    }
    protected void ShowMagicMasterDialog()
    {
        // Each loader casts the loaded dialog to its own subclass and stores it in battle, which
        // OnBattleFinished and UpdateQuestObjectives read later. Master and tutorial fights get a
        // Background with no weather.
        LoadDialogLevel("magicMasterTutorial", (d) =>
                                               {
                                                   battle = (ControlDialogMagicMaster)d;
                                                   Model.Knight knight = Model.Knight.GetKnight();
                                                   Background background = new Background(tournament.GetCareer(), null);

                                                   battle.Init(knight, rivalKnight, background, tournament.GetLevel(), battleIndex);
                                               }, false);
    }
    protected void ShowSpearMasterDialog()
    {
        LoadDialogLevel("spearMasterTutorial", (d) =>
                                               {
                                                   battle = (ControlDialogSpearMaster)d;
                                                   Model.Knight knight = Model.Knight.GetKnight();
                                                   Background background = new Background(tournament.GetCareer(), null);

                                                   battle.Init(knight, rivalKnight, background, tournament.GetLevel(), battleIndex);
                                               }, false);
    }
    protected void ShowShieldMasterDialog()
    {
        LoadDialogLevel("shieldMasterTutorial", (d) =>
                                                {
                                                    battle = (ControlDialogShieldMaster)d;
                                                    Model.Knight knight = Model.Knight.GetKnight();
                                                    Background background = new Background(tournament.GetCareer(), null);

                                                    battle.Init(knight, rivalKnight, background, tournament.GetLevel(), battleIndex);
                                                }, false);

    }

    protected void ShowTutorialDialog()
    {
        LoadDialogLevel("tutorialBattle", (d) =>
        {
            battle = (ControlDialogTutorial)d;
            Model.Knight knight = Model.Knight.GetKnight();
            Background background = new Background(tournament.GetCareer(), null);

            battle.Init(knight, rivalKnight, background, tournament.GetLevel(), battleIndex);
        }, false);
    }

    /// <summary>
    /// Marks the tutorial rival as won and returns to the rival view without any server report,
    /// prize popup or quest update.
    /// </summary>
    public void OnTutorialFinished()
    {
        Debug.LogError("OnTutorialFinished");
        Player player = CD.player.personalSettings;
        player.SetBattleWin(tournament.GetLevel(), battleIndex);
        player.Save();
        CloseBattleDialog();
        
        ShowTournamentDialog();
    }

    protected void ShowBattleDialog()
    {
        LoadDialogLevel("battle", (d) =>
        {
            battle = (ControlDialogBattle)d;
            Model.Knight knight = Model.Knight.GetKnight();
            // Only regular battles roll weather, and they roll it from the tournament's career.
            Weather weather = Weather.GenerateWeather(tournament.GetCareer());
            Background background = new Background(tournament.GetCareer(), weather);

            battle.Init(knight, rivalKnight, background, tournament.GetLevel(), battleIndex);
        }, false);
    }

    protected void CloseBattleDialog()
    {
        if (battle != null)
        {
            battle.CloseDialog();
            battle = null;
        }

    }

    protected void UpdateQuestObjectives()
    {
        // Reads the battle dialog's results, so this must run before CloseBattleDialog nulls
        // battle.
        BattleResults battleResult = battle.GetResults();
        BattleKnight leftKnight = battle.GetLeftKnight();

        QuestObjectivesChecker checker = battle.objectivesChecker;

        // Only wins update objectives.
        if (battleResult.IsLeftKnightWin())
        {
            // If the career is null or missing from the map, this empty id is still passed to
            // updateObjective.
            string careerObjectiveId = string.Empty;

            string careerName = leftKnight.knight.career.name;
            if (careerName != null)
            {
                // The career-to-objective map is built lazily once and shared by all instances;
                // "normal" and "normal_player" share the knight objective.
                if (normalizedCareerObjective == null)
                {
                    Dictionary<string, int> careerObjectives = new Dictionary<string, int>(5);
                    careerObjectives.Add("normal", 0);
                    careerObjectives.Add("normal_player", 0);
                    careerObjectives.Add("paropank", 1);
                    careerObjectives.Add("alchemist", 2);
                    careerObjectives.Add("warlock", 3);
                    normalizedCareerObjective = careerObjectives;
                }
                int careerIndex;
                // For example, career "paropank" maps to 1, which picks AsMechanicWinCount.
                // "normal" and "normal_player" both pick AsKnightWinCount.
                if (normalizedCareerObjective.TryGetValue(careerName, out careerIndex))
                {
                    switch (careerIndex)
                    {
                    case 0:
                        careerObjectiveId = QuestObjectives.AsKnightWinCount;
                        break;

                    case 1:
                        careerObjectiveId = QuestObjectives.AsMechanicWinCount;
                        break;

                    case 2:
                        careerObjectiveId = QuestObjectives.AsAlchemistWinCount;
                        break;

                    case 3:
                        careerObjectiveId = QuestObjectives.AsWarlockWinCount;
                        break;
                    }
                }
            }
            checker.updateObjective(careerObjectiveId, 1);

            // Low-damage boss check against rival 4. With 100 hit points, taking 30 damage or less
            // qualifies. Only levels 5, 10, 15 and 20 pick an id; any other level passes an empty
            // id.
            if (battleResult.GetLeftDamageGot() <= leftKnight.GetHitPoints() * 0.3f && battleIndex == 4)
            {
                string progressObjectiveId = string.Empty;
                switch (tournament.GetLevel())
                {
                case 5:
                    progressObjectiveId = QuestObjectives.DefeatSirPlumeWithHpPercentRemaining;
                    break;

                case 10:
                    progressObjectiveId = QuestObjectives.DefeatHaradWithHpPercentRemaining;
                    break;

                case 15:
                    progressObjectiveId = QuestObjectives.DefeatErdemusWithHpPercentRemaining;
                    break;

                case 20:
                    progressObjectiveId = QuestObjectives.DefeatMordredWithHpPercentRemaining;
                    break;
                }
                checker.updateObjective(progressObjectiveId, 1);
            }

            int tournamentLevel = tournament.GetLevel();
            // No-magic boss win: the left knight used no abilities, the level is 5, 10, 15 or 20,
            // and the rival is index 4.
            if (leftKnight.GetUsedAbilities().ToArray().Length == 0)
            {
                if (tournamentLevel == 5 || tournamentLevel == 10 || tournamentLevel == 15 || tournamentLevel == 20)
                {
                    if (battleIndex == 4)
                    {
                        checker.updateObjective(QuestObjectives.WinBossWithNoMagic, 1);
                    }
                }
            }
        }
    }

    public void OnBattleFinished(Control dlg)
    {
        // Local work runs right away in a fixed order: results and achievements are computed,
        // progress is saved, quest objectives are updated, and then the report is posted. The
        // popups are built only when the server answers.
        BattleResults battleResult = battle.GetResults();
        
        ServerQuery.SuccessAction<RoundFinishResponse> successAction = 
            (response, async) => {
                Log.TODO("TODO campaign request");
                // The server's RoundFinishResult is combined with the local battle results. The
                // level, prize, title and daily bonus used by the popups come from here.
                tournamentResults = new TournamentResultsServerGame(battleResult, response.results);
                tournamentResults.usedAbilites = battle.GetLeftKnight().GetUsedAbilities();
                ShowLevelUpDialog();
                ShowDailyPrize(response.results.bonus);
                ShowMaxGoldDialog(tournamentResults);

                // The prize dialog is pushed last and with refresh, so it ends up on top of the
                // level-up and daily-prize popups, which are pushed without refresh.
                prizeDialog = (ControlDialogPrizeCampaign)prizePrefab.CreateInstance(gameObject);
                prizeDialog.Init(tournamentResults, new Achievement[0]);
                PushDialog(prizeDialog);

                // On a loss where the knight had abilities but used none, the prize dialog shows
                // hint_16.
                if (response.results.result == "LOSE" && battle.GetLeftKnight().GetUsedAbilities().Count == 0 && battle.GetLeftKnight().GetAbilities().Count > 0)
                {
                    prizeDialog.hint.Text = Locale.T("hint_16");
                }

                // && binds tighter than ||, so this reads as (MastersTutorials and first win and
                // level 2) or (level 5 and rival 4). Either case resets the default armor shop.
                if (FeatureUpdateManager.MastersTutorials && IsWinTournamentFirstTime() && tournament.GetLevel() == 2 || tournament.GetLevel() == 5 && battleIndex == 4)
                {
                    GoodsProvider armorShop = ShopProviders.GetDefaultArmorShop();
                    armorShop.Reset();

                }

                if (tournament.GetLevel() == 5 && battleIndex == 4 && battleResult.IsLeftKnightWin())
                {
                    TutorialManager.GetInstance().ShowHorseGuide();
                }

                Analytics.Instance.google.LogEvent("Player", "Campaign", "Town Finished", tournament.GetLevel());
            };

        localResults = new TournamentResults(tournament, battleResult, battleIndex);
        // Storing the array marks achievements as pending for ReportAchievements.
        achievements = Achievement.Calculate(localResults);
        Leaderboards.Instance.OnBattleFinished(localResults);

        // Progress is saved before the request starts, so it does not depend on the server reply.
        SaveBattleResults();

        // WON when the left knight won, DRAW when neither side won, otherwise LOSE. The status and
        // the rival's knightLevel go into the request URL.
        string status = "LOSE";
        if (localResults.IsLeftKnightWin())
        {
            status = "WON";
        }
        else if(!localResults.IsLeftKnightWin() && !battleResult.IsRightKnightWin())
        {
            status = "DRAW";
        }

        UpdateQuestObjectives();
        // The report carries the level, stars, rival index, used abilities and objective states,
        // and is sent as the JSON POST body.
        Report report = new Report();
        report.tournamentLevel = tournament.GetLevel();
        report.stars = battleResult.GetStars() ;
        report.currentOpponent = battleIndex;
        report.usedAbilities = battle.GetLeftKnight().GetUsedAbilities();
        report.objectives = battle.objectives;

        string postData = MiniJSON.JsonEncode(report);

        string url = ServerGameSettings.getCampainResultUrl(rivalKnight.knightLevel, status);

        
        StartCoroutine(CD.serverQuery.GetResponse(url, successAction, postData, true));
    }

    protected void ShowMaxGoldDialog(TournamentResultsServerGame result)
    {
        // A notice is queued only when the player is at the gold cap and this prize carried gold.
        if(!CD.player.isMaxGold) { return;}
        if(result.GetPrize().gold == 0 ) {return;}
        
        IngameNotification notify = new IngameNotification();
        notify.message = Locale.T("max_gold_notice", CD.player.gold , CD.player.maxGold) ;
        IngameNotifications.Instance.AddToQueue(notify);
    }

    protected void ShowLevelUpDialog()
    {
        // Only a positive level gain from the server result shows the dialog.
        if (tournamentResults.GetLevelDelta() <= 0)
        {
            return;
        }

        levelupMessageDialog = levelupMessagePrefab.Instantiate<DialogPrizeLevelupServer>();
        levelupMessageDialog.Init(tournamentResults.GetLevel(), tournamentResults.GetHpDelta(), tournamentResults.GetPrize().crystals);
        levelupMessageDialog.handler = gameObject;
        Utils.SetParent(levelupMessageDialog.transform, transform);
        // Pushed without refresh; the prize dialog pushed afterwards triggers the refresh.
        PushDialog(levelupMessageDialog,false);
        Analytics.Instance.google.LogEvent("Player", "Level", "Up", tournamentResults.GetLevel());
    }

    //Show daily prize to player

    public void ShowDailyPrize(DailyPrize dailyBonus)
    {
        // Nothing is shown when the server bonus has no daily prize.
        if (!dailyBonus.hasDailyPrize)
        {
            return;
        }
        dailyPrizeDialog = dailyPrizePrefab.Instantiate<DialogDailyPrize>();
        dailyPrizeDialog.handler = gameObject;
        dailyPrizeDialog.transform.parent= transform;
        dailyPrizeDialog.Init(dailyBonus);
        PushDialog(dailyPrizeDialog, false);
    }

    protected void OnCloseDailyPrizeDialog()
    {
        // The null check makes a second call a no-op. Popping before doCloseDialog lets its
        // empty-stack check see the smaller list.
        if (dailyPrizeDialog != null)
        {
            PopDialog(dailyPrizeDialog);
            dailyPrizeDialog.CloseDialog();
            dailyPrizeDialog = null;
            doCloseDialog();
        }
    }

    protected void SaveBattleResults()
    {
        Player player = CD.player.personalSettings;
        // Only wins change saved progress, because LoseBattle is empty; the player is saved either
        // way.
        if (localResults.IsLeftKnightWin())
        {
            WinBattle(player);
        }
        else
        {
            LoseBattle(player);
        }
        player.Save();
    }

    protected void LoseBattle(Player player)
    {
    }


    protected void WinBattle(Player player)
    {
        BattleResults battleResult = localResults.lastBattle;
        // Stars only ever go up. For example, stored 2 and earned 3 stores 3, while stored 2 and
        // earned 1 keeps 2.
        if (player.GetBattleStars(tournament.GetLevel(), battleIndex) < battleResult.GetStars())
        {
            player.SetBattleStars(tournament.GetLevel(), battleIndex, battleResult.GetStars());
        }
        player.SetBattleWin(tournament.GetLevel(), battleIndex);

        // Beating the third master on level 2 also marks rivals 3 and 4 as won and completes the
        // tournament, without the CheckCastleFreed call of the normal path.
        if (FeatureUpdateManager.MastersTutorials && tournament.GetLevel() == 2 && battleIndex == 2)
        {
            player.SetBattleWin(tournament.GetLevel(), 3);
            player.SetBattleWin(tournament.GetLevel(), 4);
            player.WinTournament(tournament.GetLevel());
        }
        else if (localResults.IsTournamentComplete())
        {
            player.WinTournament(tournament.GetLevel());
            tournament.CheckCastleFreed();
        }



        int wonTournament = localResults.GetTournament().GetLevel();

        // The next tournament unlocks only on a first completion and never past
        // NumberOfTournaments.
        if (IsWinTournamentFirstTime() && wonTournament < Tournament.NumberOfTournaments)
        {
            player.SetTournament(wonTournament + 1);
        }
    }


    public bool IsWinTournamentFirstTime()
    {
        int wonTournament = localResults.GetTournament().GetLevel();
        Player player = CD.player.personalSettings;
        // True only when this battle completed the tournament and its level equals the player's
        // stored won tournament. It reads localResults, so it is valid only after
        // OnBattleFinished.
        return localResults.IsTournamentComplete() && wonTournament == player.GetWonTournament();
    }

    public void OnDialogPrizeClosing()
    {
        ClosePrizeDialog();
    }

    void CloseWithoutShowPrize()
    {
        doCloseDialog();
    }

    protected void OnCloseLevelUpDialog()
    {
        if (levelupMessageDialog != null)
        {
            PopDialog(levelupMessageDialog);
            levelupMessageDialog.CloseDialog();
            levelupMessageDialog = null;
            doCloseDialog();
        }
    }

    private bool IsNeedTutorialLevelUpShow()
    {
        return tournament.GetLevel() == 1 && tournamentResults.GetLevelDelta() > 0 ;
    }

    void doCloseDialog()
    {
        // Runs after each popup closes; nothing happens until every pushed popup has been popped.
        if (popupDialogs.Count != 0)
        {
            return;
        }
        // tournamentResults can still be null if the server has not answered, so the title check
        // guards against that.
        bool hasTitle = (tournamentResults != null && tournamentResults.GetTitle() != null);
        if (localResults.IsTournamentComplete() || hasTitle)
        {
            // Checks run in order, so the NumberOfTournaments branch wins over any later level it
            // might equal. Each matched level fades out over 1.5 seconds and then loads its scene.
            if (localResults.GetTournament().GetLevel() == Tournament.NumberOfTournaments)
            {
                ReportAchievements();
                CameraFade.Instance.FadeOutTime(1.5f, CloseDialogsLoadOutro);
            }
            else if (localResults.GetTournament().GetLevel() == 5)
            {
                CameraFade.Instance.FadeOutTime(1.5f, CloseDialogsLoadCutScene);
            }
            else if (localResults.GetTournament().GetLevel() == 10)
            {
                CameraFade.Instance.FadeOutTime(1.5f, CloseDialogsLoadSandyCastleScene);
            }
            else if (localResults.GetTournament().GetLevel() == 15)
            {
                CameraFade.Instance.FadeOutTime(1.5f, CloseDialogsLoadDarkCitadelScene);
            }
            else if (localResults.GetTournament().GetLevel() == 20)
            {
                CameraFade.Instance.FadeOutTime(1.5f, CloseDialogLoadStealing);
            }
            else if (localResults.GetTournament().GetLevel() == Tournament.VampireStartTournament)
            {
                CameraFade.Instance.FadeOutTime(1.5f, CloseDialogLoadVampiresLands);
            }
            else if (localResults.GetTournament().GetLevel() == Tournament.VampireEndTournament)
            {
                CameraFade.Instance.FadeOutTime(1.5f, CloseDialogLoadPortal);
            }
            else
            {
                // Any other completed or titled level skips the scenes and goes straight to the
                // map reward.
                ReportAchievements();
                CloseOutroDialog();
                CloseBattleDialog();
                ShowTournamentReward();
            }

            return;
        }
        ReportAchievements();
        
        // A normal battle that did not end the tournament reports achievements, may show an ad,
        // then returns to the rival view and raises this dialog's event.
        OpenChartboost(localResults.GetTournament().GetLevel());

        CloseBattleDialog();
        ShowTournamentDialog();
        RaiseEvent();
    }

    private void OpenChartboost(int tournamentLevel)
    {
        // The ad shows only for rivals 0 to 3, on levels above 2, for non-premium players, with
        // the feature on. battleIndex picks the location from battleLocations.
        if (battleIndex < 4 && FeatureUpdateManager.Chartboost && tournamentLevel > 2 && !CD.player.premium)
        {
            Debug.Log("Opening Chartboost: 1-4 pve battle");
            ChartboostSDK.CBLocation location = ChartboostSDK.CBLocation.battleLocations[battleIndex];
            Debug.LogError(location.ToString());
            ChartboostSDK.Chartboost.showInterstitial(location);
        } 
    }

    void CloseDialogsLoadOutro()
    {
        CloseTournamentDialog();
        CloseBattleDialog();
        ClosePrizeDialog();

        // The outro gets no close action, so it never calls ShowTournamentReward itself.
        LoadDialogLevel("outro", (d) => {outroDialog = d;}, false);
    }

     void CloseDialogsLoadCutScene()
    {
        // Each scene loader closes the view, battle and prize dialog, then loads "cutScene" plus
        // its index. The close action that shows the reward is attached only when the loaded
        // dialog is of the type tested; otherwise the reward is not reached from the scene.
        int index = 0;
        CloseTournamentDialog();
        CloseBattleDialog();
        ClosePrizeDialog();
        LoadDialogLevel("cutScene" + index, (d) =>
                                            {
                                                outroDialog = d;

                                                if (outroDialog is CutSceneCameraAnimation)
                                                {
                                                    (outroDialog as CutSceneCameraAnimation).onCloseAction =
                                                            () => {
                                                                ShowTournamentReward();
                                                            };
                                                }
                                            }, false);
    }

    void CloseDialogsLoadSandyCastleScene()
    {
        int index = 1;
        CloseTournamentDialog();
        CloseBattleDialog();
        ClosePrizeDialog();
        LoadDialogLevel("cutScene" + index, (d) =>
        {
            outroDialog = d;

            if (outroDialog is CutSceneDarkCitadelCameraAnimation)
            {
                (outroDialog as CutSceneDarkCitadelCameraAnimation).onCloseAction =
                        () => {
                            ShowTournamentReward();
                        };
            }
        }, false);
    }

    void CloseDialogsLoadDarkCitadelScene()
    {
        int index = 2;
        CloseTournamentDialog();
        CloseBattleDialog();
        ClosePrizeDialog();
        LoadDialogLevel("cutScene" + index, (d) =>
        {
            outroDialog = d;

            if (outroDialog is CutSceneSandyCastleCameraAnimation)
            {
                (outroDialog as CutSceneSandyCastleCameraAnimation).onCloseAction =
                    () =>
                    {
                        ShowTournamentReward();
                    };
            }
        }, false);
    }

    void CloseDialogLoadStealing()
    {
        int index = 3;
        CloseTournamentDialog();
        CloseBattleDialog();
        ClosePrizeDialog();
        LoadDialogLevel("cutScene" + index, (d) =>
        {
            outroDialog = d;

            if (outroDialog is CutSceneThief)
            {
                (outroDialog as CutSceneThief).onCloseAction =
                    () =>
                    {
                        ShowTournamentReward();
                    };
            }
        }, false);
    }

    void CloseDialogLoadVampiresLands()
    {
        // The vampire start level loads cutScene5, while the portal loader below uses cutScene4.
        int index = 5;
        CloseTournamentDialog();
        CloseBattleDialog();
        ClosePrizeDialog();
        LoadDialogLevel("cutScene" + index, (d) =>
        {
            outroDialog = d;

            if (outroDialog is CutSceneVampires)
            {
                (outroDialog as CutSceneVampires).onCloseAction =
                    () =>
                    {
                        ShowTournamentReward();
                    };
            }
        }, false);
    }

    void CloseDialogLoadPortal()
    {
        int index = 4;
        CloseTournamentDialog();
        CloseBattleDialog();
        ClosePrizeDialog();
        this.LoadDialogLevel("cutScene" + index, (d) =>
        {
            this.outroDialog = d;

            if (this.outroDialog is CutScenePortal)
            {
                (this.outroDialog as CutScenePortal).onCloseAction =
                    () =>
                    {
                        this.ShowTournamentReward();
                    };
            }
        }, false);
    }

    void ShowTournamentReward()
    {
        // handler must carry a ControlDialogMap. It receives the server results, the ability
        // passed to Init and the first-win flag.
        handler.GetComponent<ControlDialogMap>().ShowMapViewAfterTournament(tournamentResults, ability,IsWinTournamentFirstTime());
    }

    void ClosePrizeDialog()
    {
        // Popping before doCloseDialog lets the close flow continue once this was the last popup.
        if (prizeDialog != null)
        {
            PopDialog(prizeDialog);
            prizeDialog.CloseDialog();
            prizeDialog = null;
            doCloseDialog();
        }
    }

    public void OnBack()
    {
        // Clears the outro, battle and prize dialogs before raising OnReturn.
        CloseOutroDialog();
        CloseBattleDialog();
        ClosePrizeDialog();
        RaiseEvent(this, "OnReturn");
    }

    protected void CloseOutroDialog()
    {
        if (outroDialog != null)
        {
            outroDialog.CloseDialog();
            outroDialog = null;
        }
    }
    
    public void OnReturn()
    {
        // Rebuilds the rival view behind a camera fade.
        CameraFade.Instance.FadeOutIn(() => ShowTournamentDialog());
        
    }

    public void PushDialog(Control dialog, bool needRefresh = true)
    {
        // With needRefresh false, the new dialog keeps its current position until the next
        // refresh.
        popupDialogs.Add(dialog);
        if (needRefresh)
        {
            RefreshDialogs();
        }
    }

    public void PopDialog(Control dialog)
    {
        popupDialogs.Remove(dialog);
        RefreshDialogs();
    }

    protected void RefreshDialogs()
    {
        // An empty stack returns early, which also keeps the Count - 1 index valid.
        if (popupDialogs.Count == 0)
        {
            return;
        }

        for (int i = 0 ; i < popupDialogs.Count; i ++)
        {
            // Every popup is sent to z 1000. The top one is then brought to z -2, sent StartSounds
            // with this object's name, and scaled up from zero over one second.
            Vector3 pos = popupDialogs[i].gameObject.transform.position;
            popupDialogs[i].gameObject.transform.position = new Vector3(pos.x, pos.y, 1000.0f);
        }

        Vector3 topPosition = popupDialogs[popupDialogs.Count - 1].gameObject.transform.position;
        popupDialogs[popupDialogs.Count - 1].transform.position = new Vector3(topPosition.x, topPosition.y, -2.0f);

        popupDialogs[popupDialogs.Count - 1].SendMessage("StartSounds", name , SendMessageOptions.DontRequireReceiver);
        iTween.ScaleFrom(popupDialogs[popupDialogs.Count - 1].gameObject, new Vector3(0.0f, 0.0f, 0.0f), 1.0f);
    }

    class Response
    {
        public Model.PlayerProfile playerProfile;
    }

    /// <summary>
    /// Type parameter for the success callback of the round-finish request.
    /// </summary>
    private class RoundFinishResponse
    {
        public Model.PlayerProfile playerProfile;
        public Model.RoundFinishResult results;
    }

    /// <summary>
    /// Serialized with MiniJSON.JsonEncode as the POST body in OnBattleFinished.
    /// </summary>
    public class Report
    {
        public int tournamentLevel;
        public int currentOpponent;
        public int stars;
        public List<Ability> usedAbilities;
        public List<QuestObjective> objectives;
    }
}
