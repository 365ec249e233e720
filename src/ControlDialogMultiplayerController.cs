/*
 * Drives the multiplayer dialog through a match's connection lifecycle. Init subscribes to Match
 * events and starts connecting. A connection shows a cancellable loading box, and a disconnect
 * shows a connection-lost message, held back while a camera fade blocks input. When the configure
 * step completes, the dialog fades into the "localPVP" dialog. OnDialogClose removes the same four
 * subscriptions, so Init and close must stay paired.
 */
using UnityEngine;


/// <summary>
/// multiplayer dialog controller
/// 
/// needs to handle auto matching
/// </summary>
public class ControlDialogMultiplayerController : ControlDialogSingleDialogController
{
    protected DialogMessageBox loadingMessage;

    public void Init()
    {
        Match.Instance.OnMatchFinished += OnMainMenu;
        Match.Instance.ConnectingState.OnConnected += OnConnected;
        Match.Instance.DisconnectedState.OnDisconnect += OnDisconnect;
        Match.Instance.ConfigureState.OnCompleted += OnMultiplayerStart;

        Model.Knight knight = Model.Knight.GetKnight();
        // The connect name carries the knight level, e.g. playerName "Player" at level 12 connects
        // as "Player (12)".
        string playerName = Match.Instance.playerName + " (" + knight.knightLevel + ")";
        Match.Instance.DisconnectedState.Connect(playerName);
    }

    protected override void OnDialogClose()
    {
        // Must mirror the four subscriptions made in Init; a leftover handler would keep calling
        // into this closed dialog.
        Match.Instance.OnMatchFinished -= OnMainMenu;
        Match.Instance.ConnectingState.OnConnected -= OnConnected;
        Match.Instance.DisconnectedState.OnDisconnect -= OnDisconnect;
        Match.Instance.ConfigureState.OnCompleted -= OnMultiplayerStart;

        base.OnDialogClose();
    }

    #region events

    void OnMainMenu()
    {
        RaiseEvent(this, "OnMainMenu");
    }

    void OnConnected()
    {
        Debug.Log("Connected");
        Debug.LogError("TODO what is RaiseEvent(this, OnCloseMainMenuView");
        ShowLoadingMessage();
    }

    void ShowLoadingMessage()
    {
        // Closing any earlier box first keeps at most one loading box tracked in loadingMessage.
        CloseLoadingMessage();
        loadingMessage = DialogMessageBox.ShowMessage("Gui/Dialogs/DialogCancel", this.gameObject, Locale.T("loading"));
        // The box's cancel button reports back under this name, which reaches OnLoadingCancelled
        // and ends the game.
        loadingMessage.eventNameCancel = "OnLoadingCancelled";
    }

    protected void CloseLoadingMessage()
    {
        if (loadingMessage != null)
        {
            loadingMessage.CloseDialog();
            Destroy(loadingMessage);
            loadingMessage = null;
        }
    }

    void OnLoadingCancelled()
    {
        Debug.Log("OnLoadingCancelled");
        Match.Instance.EndGame();
    }

    void OnDisconnect()
    {
        Debug.Log("OnDisconnect");
        CloseLoadingMessage();

        if (!CameraFade.Instance.IsInputBlocked())
        {
            ShowDisconnectionDialog();
        }
        else
        {
            // While input is blocked, the message waits until the fade releases it.
            CameraFade.Instance.OnUnblocked += ShowDisconnectionDialog;
        }
    }

    void ShowDisconnectionDialog()
    {
        // Unsubscribing first makes a deferred call run only once; removing a handler that was
        // never added does nothing.
        CameraFade.Instance.OnUnblocked -= ShowDisconnectionDialog;
        DialogMessageBox dialog = DialogMessageBox.ShowMessage(this.gameObject, Locale.T("pvp_connection_lost"));
        dialog.eventName = "OnDisconnectMessageClosed";
        ControlCheckBoxPause.Pause();
    }

    public void OnDisconnectMessageClosed()
    {
        Match.Instance.EndGame();
        ControlCheckBoxPause.UnPause();
    }

    public void OnMultiplayerStart()
    {
        Debug.Log("OnMultiplayer start");
        CloseLoadingMessage();

        CameraFade.Instance.FadeOutIn(delegate()
        {
            RaiseEvent(this, "CloseCurrentDialog");
            // The loaded dialog is kept in the inherited dialog field.
            LoadDialogLevel("localPVP", delegate(ControlDialog d)
            {
                dialog = d;
            }, true);
        });
    }
    #endregion events
}
