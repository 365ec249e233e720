/*
 * Runs server-backed PvP matches, from the waiting screen through to the prize popups. Init
 * subscribes handlers to the Match singleton's state events, and OnDialogClose removes them, so
 * Init has to run before any match event arrives. A ready request checks PvP stamina, configures
 * the match and shows a cancellable waiting popup with animated dots; ForceUnReady is scheduled as
 * a timeout, which OnMultiplayerGameConfigured or UnReady cancels. Battle results go to the
 * server, and its reply drives a stack of popups held in popupDialogs, where the last one pushed
 * is shown in front. When PopDialog empties that stack, FinishBattle hands control to the subclass
 * hooks OnTournamentFinished or OnEndBattle.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class ControlDialogServerGameBase : ControlDialogSingleDialogController
{
    public ControlDialogPrizeGameServer prizePrefab;
    /// <summary>
    /// The prize dialog currently shown, or null. OnDisconnect checks it to decide whether to show
    /// the lost-connection message, and ClosePrizeDialog and CloseAllPopUpDialogs reset it.
    /// </summary>
    protected ControlDialogPrizeGameServer prizeDialog;

    public ControlDialogPrizeOffline prizeOfflinePrefab;

    public ControlDialogPrizeOfflineList prizeOfflineListPrefab;

    public DialogDailyPrize dailyPrizePrefab;
    protected DialogDailyPrize dailyPrizeDialog;

    public DialogPrizeLevelupServer levelupMessagePrefab;
    protected DialogPrizeLevelupServer levelupMessageDialog;

    public ControlDialogNotification notificationDialogPrefab;

    protected Model.TournamentResultsServerGame tournamentResults;
    /// <summary>
    /// The single waiting or cancel popup, kept apart from the popupDialogs stack. ForceUnReady and
    /// the root controller's OnDiscoverNet treat a non-null value as "still waiting for an
    /// opponent".
    /// </summary>
    protected ControlDialog popupDialog;
    protected Lobby.Tournament tournament;

    public DialogLobbyPrizePVP lobbyPrizePrefab;

    /// <summary>
    /// Stack ordered by push. RefreshDialogs brings the last element to the front and sends all
    /// others back.
    /// </summary>
    protected List<ControlDialog> popupDialogs = new List<ControlDialog>();



    protected void Init()
    {
        // Each subscription here has a matching removal in OnDialogClose. Without it, the
        // long-lived Match singleton would keep calling this controller after it closes.
        Match.Instance.ConfigureState.OnCompleted += new Action(OnMultiplayerGameConfigured);
        Match.Instance.ReadyState.OnCompleted += new Action(OnRoundStarting);
        Match.Instance.DisconnectedState.OnDisconnect += new Action(OnDisconnect);
        Match.Instance.RematchState.OnDeclined += new Action(OnRematchDeclined);
        Match.Instance.RematchState.OnInvitation += new Action(OnRematchInvitation);
        Match.Instance.RematchState.OnAccepted += new Action(OnRematchAccepted);
        Match.Instance.RematchState.OnOpponentLeavesGame += new Action(OnOpponentLeavesGame);
        Match.Instance.ReadyState.OnStarting += new Action(OnStarting);
    }

    protected override void OnDialogClose()
    {
        // Removing with a new Action instance works because delegates compare equal when they have
        // the same target and method.
        Match.Instance.ConfigureState.OnCompleted -= new Action(OnMultiplayerGameConfigured);
        Match.Instance.ReadyState.OnCompleted -= new Action(OnRoundStarting);
        Match.Instance.DisconnectedState.OnDisconnect -= new Action(OnDisconnect);
        Match.Instance.RematchState.OnDeclined -= new Action(OnRematchDeclined);
        Match.Instance.RematchState.OnInvitation -= new Action(OnRematchInvitation);
        Match.Instance.RematchState.OnAccepted -= new Action(OnRematchAccepted);
        Match.Instance.RematchState.OnOpponentLeavesGame -= new Action(OnOpponentLeavesGame);
        Match.Instance.ReadyState.OnStarting -= new Action(OnStarting);

        base.OnDialogClose();
    }

    private void OnDisconnect()
    {
        Debug.Log("[OnDisconnect]");
        Match.Instance.EndGame();
        // The message appears only when no prize dialog is open and no battle scene is loaded;
        // otherwise the disconnect just ends the match.
        if (prizeDialog == null && !CD.HasBattleScene())
        {
            if (!CameraFade.Instance.IsInputBlocked())
            {
                ShowDisconnectionDialog();
            }
            else
            {
                // While a camera fade blocks input, showing is deferred to OnUnblocked.
                // ShowDisconnectionDialog unsubscribes itself, so the deferred call fires once.
                CameraFade.Instance.OnUnblocked += new Action(ShowDisconnectionDialog);
            }
        }
    }

    private void ShowDisconnectionDialog()
    {
        ControlCheckBoxPause.Pause();
        CameraFade.Instance.OnUnblocked -= new Action(ShowDisconnectionDialog);
        DialogMessageBox dialog = DialogMessageBox.ShowMessage(gameObject, Locale.T("pvp_connection_lost"));
        Vector3 pos = dialog.transform.localPosition;
        // z -95 is more negative than the -90 used for the waiting popup. This follows the
        // convention in RefreshDialogs, where back dialogs go to z 1000 and the front one to a
        // negative z.
        pos.z = -95;
        dialog.transform.localPosition = pos;
        // The message box names its close handler as a string, so this text must match the
        // OnDisconnectMessageClosed method below.
        dialog.eventName = "OnDisconnectMessageClosed";
    }

    public void OnDisconnectMessageClosed()
    {
        Debug.Log("[OnDisconnectMessageClosed]");
        // Releases the pause that ShowDisconnectionDialog set before leaving through OnReturn.
        ControlCheckBoxPause.UnPause();
        OnReturn();
    }

    protected virtual void ShowBattleDialog()
    {
        Debug.LogError("Empty method [ShowBattleDialog]");
    }

    /// <summary>
    /// When PvP stamina has expired, this starts a PvP refill and returns false. Callers then abort
    /// without touching the match.
    /// </summary>
    protected bool CheckEnergy()
    {
        if (CD.player.staminaPvp.isExpired())
        {
            CD.RefillEnergy(Model.StaminaType.PVP, true);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Readiness for the server-protocol path. It returns false on expired stamina or a null
    /// tournament. Otherwise it stores the tournament, configures and connects the match, and shows
    /// the waiting popup, whose cancel button calls UnReady. It returns true once waiting has
    /// begun, not once an opponent is found.
    /// </summary>
    protected bool OnReady(bool sync, Lobby.Tournament tournament, string opponentId = "")
    {
        if (!CheckEnergy())
        {
            return false;
        }

        if (tournament == null)
        {
            return false;
        }
        this.tournament = tournament;
        string playerName = Match.Instance.playerName;
        // ConfigureState must be a MatchConfigureStateServerProtocol here. The root controller's
        // InitNetworkMatch installs that type when FightOnClients is off.
        MatchConfigureStateServerProtocol state = Match.Instance.ConfigureState as MatchConfigureStateServerProtocol;
        state.SetConfigureParams(tournament.tournament.id, sync, opponentId);
        Match.Instance.isSyncBattle = sync;
        Match.Instance.DisconnectedState.Connect(playerName);
        // Any earlier waiting popup is closed first, so popupDialog refers only to the new one.
        ClosePopUpDialog();
        DialogMessageBox popup = DialogMessageBox.ShowMessage("Gui/Dialogs/DialogCancel", gameObject, Locale.T("pvp_waiting_for_opponent"));
        popupDialog = popup;
        StartCoroutine(RunningDots(popup.label as SpriteLabel));
        Vector3 pos = popupDialog.transform.localPosition;
        pos.z = -90;
        popupDialog.transform.localPosition = pos;
        popupDialog.eventNameCancel = "UnReady";
        // A 30-second timeout; OnMultiplayerGameConfigured and UnReady cancel it by name.
        Invoke("ForceUnReady", 30f);
        return true;
    }

    /// <summary>
    /// The same waiting flow as OnReady, but it neither configures nor connects the match. The root
    /// controller uses it with FightOnClients, where connecting happens later in OnDiscoverNet. Its
    /// timeout is 90 seconds.
    /// </summary>
    protected bool OnReadyClient(Lobby.Tournament tournament, string opponentId = "")
    {
        if (!CheckEnergy())
        {
            return false;
        }

        if (tournament == null)
        {
            return false;
        }
        this.tournament = tournament;
        ClosePopUpDialog();
        DialogMessageBox popup = DialogMessageBox.ShowMessage("Gui/Dialogs/DialogCancel", gameObject, Locale.T("pvp_waiting_for_opponent"));
        popupDialog = popup;
        StartCoroutine(RunningDots(popup.label as SpriteLabel));
        Vector3 pos = popupDialog.transform.localPosition;
        pos.z = -90;
        popupDialog.transform.localPosition = pos;
        popupDialog.eventNameCancel = "UnReady";
        Invoke("ForceUnReady", 90f);
        return true;
    }

    /// <summary>
    /// Adds a SpriteText as a child of the label, placed at the label's bottom-right x, and cycles
    /// its text every 0.5 s. The loop ends once the text object is destroyed, for example when the
    /// popup holding the label closes.
    /// </summary>
    IEnumerator RunningDots(SpriteLabel label)
    {
        if (label == null)
        {
            yield break;
        }
        GameObject dotsObject = new GameObject();
        var text = dotsObject.AddComponent<SpriteText>();
        text.transform.parent = label.transform;
        text.text = string.Empty;
        text.SetFont(label.fontNormal, label.materialNormal);
        text.anchor = SpriteText.Anchor_Pos.Middle_Left;
        text.SetCharacterSize(label.spriteText.characterSize);
        text.transform.position = label.transform.position + new Vector3(label.spriteText.BottomRight.x, 0, 0);
        Utils.ChangeLayersRecursively(dotsObject.transform.parent, "EZGui");
        while (text != null)
        {
            // The longest suffix is tested first, because "..." also ends with ".." and ".".
            // Trace: "" becomes ".", then "..", then "...", then "" again.
            if (text.Text.EndsWith("..."))
            {
                text.Text = text.Text.Replace("...", string.Empty);
            }
            else if (text.Text.EndsWith(".."))
            {
                text.Text = text.Text.Replace("..", "...");
            }
            else if (text.Text.EndsWith("."))
            {
                text.Text = text.Text.Replace(".", "..");
            }
            else
            {
                text.Text += ".";
            }
            yield return new WaitForSeconds(0.5f);
        }
        yield break;
    }

    /// <summary>
    /// Timeout path: it acts only if the waiting popup is still open, closing it and then running
    /// the same cleanup as a manual cancel.
    /// </summary>
    void ForceUnReady()
    {
        if (popupDialog != null)
        {
            popupDialog.CloseDialog();
            UnReady();
        }
    }

    /// <summary>
    /// Cancel path, also reached by name through the popup's eventNameCancel. It stops the timeout,
    /// ends the match, leaves the lobby, refreshes the player, and plays the statistics view's
    /// return animation if one exists in the scene.
    /// </summary>
    public void UnReady()
    {
        CancelInvoke("ForceUnReady");
        Match.Instance.EndGame();
        OnlineBattleHandler.LobbyDisconnect();
        CD.ForceUpdatePlayer();

        ControlDialogServerStatisticsView stats = FindObjectOfType(typeof(ControlDialogServerStatisticsView)) as ControlDialogServerStatisticsView;
        if (stats != null)
        {
            stats.AnimationReturn();
        }
    }

    public void ClosePopUpDialog()
    {
        if (popupDialog != null)
        {
            popupDialog.CloseDialog();
            popupDialog = null;
        }
    }

    /// <summary>
    /// This leaves the waiting popup in popupDialog alone. The three tracked references are nulled
    /// so later null checks treat those dialogs as gone.
    /// </summary>
    public void CloseAllPopUpDialogs()
    {
        foreach (var item in popupDialogs)
        {
            if (item != null)
            {
                item.CloseDialog();
            }
        }

        popupDialogs.Clear();
        prizeDialog = null;
        levelupMessageDialog = null;
        dailyPrizeDialog = null;
    }

    /// <summary>
    /// Runs when match configuration completes: it stops the timeout, marks the ready state and
    /// starts the battle. The tournament id and opponent member number come from the
    /// server-protocol configure state, so the same type requirement as in OnReady applies.
    /// </summary>
    public void OnMultiplayerGameConfigured()
    {
        CancelInvoke("ForceUnReady");
        Match.Instance.ReadyState.Ready();
        MatchConfigureStateServerProtocol configure = Match.Instance.ConfigureState as MatchConfigureStateServerProtocol;
        OnlineBattleHandler.StartBattle(configure.TournamentId, configure.opponent.memberNo);
       
    }

    public void OnRoundStarting()
    {
        // Every popup and the current dialog are closed before ShowBattleDialog, so the battle
        // opens with nothing stacked over it.
        CloseAllPopUpDialogs();
        ClosePopUpDialog();
        ClosePrizeDialog();
        CloseCurrentDialog();
        
        ShowBattleDialog();
        OnlineBattleHandler.NewRound();
    }

    public void OnStarting()
    {
        
    }

    public void OnRematchAccepted()
    {
        CloseAllPopUpDialogs();
    }

    /// <summary>
    /// JSON body posted with battle results. result is 0 when the left knight wins and 2 otherwise.
    /// </summary>
    class RoundFinished
    {
        public int result;
        public List<Model.Abilities.Ability> spendAbilities;
        public List<QuestObjective> objectives;
    }

    private void OnBattleFinished(Control dlg)
    {
        ClosePrizeDialog();
        // Created at zero scale so it stays invisible until the server replies; ShowPrizeDialog
        // reuses this instance and scales it to one.
        prizeDialog = (ControlDialogPrizeGameServer)prizePrefab.CreateInstance(gameObject);
        prizeDialog.transform.localScale = Vector3.zero;
        ControlDialogBattle battleDialog = dlg as ControlDialogBattle;
        Model.BattleResults results = battleDialog.GetResults();
        // The server reply is merged with the local results, and the prize popups are then built
        // from it.
        ServerQuery.SuccessAction<ServerGameMessages.BattleFinishResponse> successCB = delegate(ServerGameMessages.BattleFinishResponse response, ControlDialogAsync async)
            {
                tournamentResults = new Model.TournamentResultsServerGame(results, response.results);
                tournamentResults.usedAbilites = battleDialog.GetLeftKnight().GetAbilities().GetUsedAbilities();
                ShowPrizeDialog(tournamentResults.roundFinishResult);
            };
        string url = ServerGameMessages.getOnlineBattleResultsUrl();
        string body = MiniJSON.JsonEncode(new RoundFinished()
            {
                spendAbilities = battleDialog.GetLeftKnight().GetAbilities().GetUsedAbilities(),
                result = results.IsLeftKnightWin()
                    ? 0
                    : 2,
                objectives = battleDialog.objectives
            });
        StartCoroutine(CD.serverQuery.GetResponse(url, successCB, body, true));     
    }

    /// <summary>
    /// Pushed without a refresh; the final push of the prize dialog in ShowPrizeDialog does the
    /// refresh.
    /// </summary>
    public void ShowDailyPrize(Model.DailyPrize dailyBonus)
    {
        dailyPrizeDialog = MonoBeahaviourExtension.Instantiate(dailyPrizePrefab);
        dailyPrizeDialog.handler = gameObject;
        dailyPrizeDialog.transform.parent = transform;
        dailyPrizeDialog.Init(dailyBonus);
        PushDialog(dailyPrizeDialog, false);
    }
    
    protected void ShowLevelUpDialog(Lobby.Reward reward)
    {
        // With no results stored there is no level data to show, so no dialog is created.
        if (tournamentResults == null)
        {
            return;
        }
        levelupMessageDialog = MonoBeahaviourExtension.Instantiate(levelupMessagePrefab);
        levelupMessageDialog.Init(tournamentResults.GetLevel(), tournamentResults.GetHpDelta(), tournamentResults.GetPrize().crystals);
        levelupMessageDialog.handler = gameObject;
        Utils.SetParent(levelupMessageDialog.transform, transform);
        PushDialog(levelupMessageDialog, false);
    }

    protected void OnClosePopUpDialog(ControlDialog ctrl)
    {
        PopDialog(ctrl);
    }

    protected void OnCloseOfflineResultsDialog(ControlDialog ctrl)
    {
        popupDialogs.Remove(ctrl);
        RefreshDialogs();
    }

    protected void OnCloseDailyPrizeDialog()
    {
        PopDialog(dailyPrizeDialog);
    }

    protected void OnCloseLevelUpDialog()
    {
        PopDialog(levelupMessageDialog);
    }

    /// <summary>
    /// The optional dialogs are pushed without a refresh and the prize dialog last with one, so the
    /// prize dialog is in front. Example: with a daily prize and a level-up, the stack is [daily,
    /// level-up, prize]; popping the prize brings the level-up forward.
    /// </summary>
    protected void ShowPrizeDialog(Model.RoundFinishResult state)
    {
        Model.DailyPrize bonus = state.bonus;
        if (bonus.hasDailyPrize)
        {
            ShowDailyPrize(bonus);
        }
        if (state.newMagicSlot)
        {
            PushDialog(ShowAddAbilitySlotDialog(), false);
        }
        // Level-up is shown only for a positive level delta.
        if (tournamentResults.GetLevelDelta() > 0)
        {
            ShowLevelUpDialog(state.reward);
        }
        ShowMaxGoldDialog(tournamentResults);
        if (prizeDialog == null)
        {
            prizeDialog = (ControlDialogPrizeGameServer)prizePrefab.CreateInstance(gameObject);
        }
        prizeDialog.transform.localScale = Vector3.one;
        prizeDialog.Init(tournamentResults);
        PushDialog(prizeDialog);
    }

    /// <summary>
    /// Queues an in-game notice only when the player is at max gold and this prize carried some
    /// gold. The amounts are logged on every call.
    /// </summary>
    protected void ShowMaxGoldDialog(Model.TournamentResultsServerGame result)
    {
        Debug.LogError("Get prize: " + result.GetPrize().gold + 
                       " get bonus prize: " + result.GetBonusPrize().gold);
        if (CD.player.isMaxGold)
        {
            if(result.GetPrize().gold == 0) return;

            IngameNotification notification = new IngameNotification();
            notification.message = 
                Locale.T("max_gold_notice",
                         CD.player.gold, CD.player.maxGold);

            IngameNotifications.Instance.AddToQueue(notification);
        }
    }

    public ControlDialog ShowAddAbilitySlotDialog()
    {
        DialogMessageBox dialog = DialogMessageBox.ShowMessage(gameObject, Locale.T("you_gained_extra_magic_slot"));
        dialog.eventName = "OnClosePopUpDialog";
        return dialog;
    }

    /// <summary>
    /// A null or empty list does nothing. Otherwise open popups are cleared and the list dialog is
    /// pushed at z -15.
    /// </summary>
    public void ShowOfflinePrizeDialog(List<Model.OfflineResult> results, GameObject parent)
    {
        if (results == null)
        {
            return;
        }
        if (results.Count == 0)
        {
            return;
        }
        CloseAllPopUpDialogs();
        Model.DailyPrize bonus = new Model.DailyPrize(); ;
        ControlDialogPrizeOfflineList offlineDialog = (ControlDialogPrizeOfflineList)prizeOfflineListPrefab.CreateInstance(gameObject);
        offlineDialog.Init(results);
        offlineDialog.transform.position = new Vector3(offlineDialog.transform.position.x, offlineDialog.transform.position.y, -15);
        PushDialog(offlineDialog);
    }


    /// <summary>
    /// Shows a dialog only when the player profile carries a pending notice.
    /// </summary>
    public void ShowNotifications()
    {
        if (CD.player.events == null || CD.player.events.notice == null)
        {
            return;
        }

        Model.PlayerProfile.Events.Notification notification = CD.player.events.notice;
        ControlDialogNotification notificationDialog = (ControlDialogNotification)notificationDialogPrefab.CreateInstance(gameObject);
        notificationDialog.Init(notification);
        PushDialog(notificationDialog);
    }

    /// <summary>
    /// Appends to the stack. needRefresh false lets callers push several dialogs and refresh once.
    /// </summary>
    public void PushDialog(ControlDialog dialog, bool needRefresh = true, bool animate = true)
    {
        popupDialogs.Add(dialog);
        if (needRefresh)
        {
            RefreshDialogs(animate);
        }
    }

    /// <summary>
    /// Removes the dialog and refreshes the display. When the stack becomes empty, the battle is
    /// finished, except when the last dialog was a lobby prize whose feed caption contains
    /// "tournament_mortal_combat". Removing a dialog that is not in the list changes nothing but
    /// still refreshes and may finish the battle.
    /// </summary>
    public void PopDialog(ControlDialog dialog)
    {
        popupDialogs.Remove(dialog);
        RefreshDialogs();
        if (popupDialogs.Count == 0)
        {
            if (dialog != null && dialog is DialogLobbyPrizePVP && (dialog as DialogLobbyPrizePVP).GetPrize() != null)
            {
                Lobby.Prize prize = (dialog as DialogLobbyPrizePVP).GetPrize();
                if (prize.feedCaption != null)
                    if (prize.feedCaption.Contains("tournament_mortal_combat"))
                    {
                        return;
                    }
            }
            FinishBattle();
        }
    }

    /// <summary>
    /// Needs tournamentResults. A completed tournament goes to OnTournamentFinished; otherwise the
    /// current dialog closes and OnEndBattle runs.
    /// </summary>
    protected void FinishBattle()
    {
        if (tournamentResults == null)
        {
            Debug.LogError("FinishBattle tournamentResults is null");
            return;
        }
        if (tournamentResults.IsTournamentComplete())
        {
            
            OnTournamentFinished();
        }
        else
        {
            CloseCurrentDialog();
            OnEndBattle();
        }
    }

    /// <summary>
    /// Sends every dialog to z 1000, then moves the top one to z -1. A DialogLobbyPrizePVP goes to
    /// -30 instead, and a ControlDialogEventNotification goes to -80, which is checked last and so
    /// wins. The top dialog gets StartSounds, and an optional 1-second scale-up from zero.
    /// </summary>
    protected void RefreshDialogs(bool animate = true)
    {
        if (popupDialogs.Count == 0)
        {
            return;
        }

        foreach (var dialog in popupDialogs)
        {
            Vector3 pos = dialog.gameObject.transform.position;
            dialog.gameObject.transform.position = new Vector3(pos.x, pos.y, 1000f);
        }
        Vector3 topPosition = popupDialogs[popupDialogs.Count - 1].gameObject.transform.position;
        float top_z = -1f;
        if (popupDialogs[popupDialogs.Count - 1] is DialogLobbyPrizePVP)
        {
            top_z = -30f;
        }
        if (popupDialogs[popupDialogs.Count - 1] is ControlDialogEventNotification)
        {
            top_z = -80f;
        }
        popupDialogs[popupDialogs.Count - 1].transform.position = new Vector3(topPosition.x, topPosition.y, top_z);
        popupDialogs[popupDialogs.Count - 1].SendMessage("StartSounds", name, SendMessageOptions.DontRequireReceiver);

        if (animate)
        {
            iTween.ScaleFrom(popupDialogs[popupDialogs.Count - 1].gameObject, new Vector3(0, 0, 0), 1f);
        }
    }

    private void ClosePrizeDialog()
    {
        if (prizeDialog != null)
        {
            // Popping before closing means an empty stack can trigger FinishBattle here.
            PopDialog(prizeDialog);
            prizeDialog.CloseDialog();
            prizeDialog = null;
        }
    }

    public void OnDialogPrizeClosing()
    {
        // Closing the prize screen also declines any rematch.
        Match.Instance.RematchState.Decline();
        ClosePrizeDialog();
    }

    protected virtual void OnTournamentFinished()
    {
    }

    protected virtual void OnEndBattle()
    {
    }

    public void OnRematchInvitation()
    {
        ClosePopUpDialog();
    }

    public void OnInvitationDeclined()
    {
        ClosePopUpDialog();
        Match.Instance.RematchState.Decline();
    }

    /// <summary>
    /// The rematch waiting popup's cancel button calls OnDialogPrizeClosing, which declines the
    /// rematch and closes the prize dialog.
    /// </summary>
    public void OnRematch()
    {
        ClosePopUpDialog();
        popupDialog = DialogMessageBox.ShowMessage("Gui/Dialogs/DialogCancel", gameObject, Locale.T("pvp_waiting_for_opponent"));
        popupDialog.eventNameCancel = "OnDialogPrizeClosing";

        Match.Instance.RematchState.Rematch();
    }

    private  void OnOpponentLeavesGame()
    {
        ClosePopUpDialog();
    }

    private void OnRematchDeclined()
    {
        Debug.Log("[OnRematchDeclined]");
        ClosePopUpDialog();
    }


    /// <summary>
    /// Exit path after a lost connection: it ends the match, closes the remaining dialogs and runs
    /// the OnEndBattle hook.
    /// </summary>
    public virtual void OnReturn()
    {
        Match.Instance.EndGame();
        ClosePopUpDialog();
        ClosePrizeDialog();
        CloseCurrentDialog();
        OnEndBattle();
    }

    public void ShowPrizes()
    {
        CD.player.ShowPrizes();
    }

    /// <summary>
    /// Null or invalid prizes are ignored. The dialog's data holds the given prize id as a string.
    /// </summary>
    public void ShowPrize(Lobby.Prize prize)
    {
        if (prize == null)
        {
            return;
        }

        if (!prize.isValid())
        {
            return;
        }

        DialogLobbyPrizePVP dlg = (DialogLobbyPrizePVP)lobbyPrizePrefab.CreateInstance(gameObject);
        dlg.data = prize.givenPrizeId.ToString();
        dlg.Init(prize);
        PushDialog(dlg);
    }
}
