/*
 * Hosts one child dialog at a time under this object. On Awake it shows the launch dialog, and
 * OnMainMenu or OnBack swap in the menu line dialog, closing the current one first and parenting
 * the new instance here. The On* handlers are reached by message name from child dialogs. They
 * route to other screens through CD, open a gold shop modal, or send an invite mail. The inherited
 * dialog field is the shared state that CloseCurrentDialog, CloseMainMenu and ShowGoldShop read.
 */
using UnityEngine;

public class ControlDialogMainMenu : ControlDialogSingleDialogController
{
    public DialogServerShopModal shopPrefab;
    public ControlDialogMenuLine menuPrefab;
    public ControlDialog launchPrefab;

    protected void OnMainMenu()
    {
        // Closing before instantiating keeps only one hosted dialog, and the new instance then
        // replaces the reference held in dialog.
        CloseCurrentDialog();
        dialog = (ControlDialog)Instantiate(menuPrefab);
        Utils.SetParent(dialog.transform, transform);
    }

    void CloseMainMenu()
    {
        // Closes only when the hosted dialog is the menu line, so the launch dialog or any other
        // dialog stays open.
        if (dialog is ControlDialogMenuLine)
        {
            CloseCurrentDialog();
        }
    }

    public override void Awake()
    {
        base.Awake();
        // Because the launch dialog is created at wake, the controller starts on the launch
        // screen, not on the menu line.
        OnLaunchDialog();
    }

	public void OnLaunchDialog() {
		CloseCurrentDialog();
		// Besides the tracked dialog, every other child, such as a gold shop modal, is destroyed
		// so the launch dialog starts alone.
		transform.DestroyAllChildren();
		dialog = (ControlDialog)Instantiate(launchPrefab);
		Utils.SetParent(dialog.transform, transform);
	}

    protected void OnBack()
    {
        OnMainMenu();
    }

    protected bool ShowIntoIfFirstLaunch()
    {
        // A first start wins over the tournament check. The flag is marked complete before routing
        // to PvE, so this branch runs once. Returns true whenever it navigated away and false when
        // the caller should stay.
        if (CD.player.personalSettings.IsFirstStart())
        {
            CloseCurrentDialog();
            CD.player.personalSettings.SetCompleteFirstStart();
            CD.OnPve();
            return true;
        }
        if (ControlDialogMap.IsNeedForceShowTournamentDialog())
        {
            transform.DestroyAllChildren();
            CD.OnPveTournament();
            return true;
        }
        return false;
    }

    public void OnChangeCareer()
    {
        Debug.Log("OnChangeCareer");
        LoadSingleDialogLevel("changeCareer");
    }
        
    void OnFacebook()
    {
        Debug.Log("OnFacebook");
    }
    
    public void ShowGoldShop()
    {
        DialogServerShopModal serverShopModal = MonoBeahaviourExtension.Instantiate(shopPrefab);
        serverShopModal.shopType = TopMenuMODE.Gold;
        serverShopModal.shopUrl = ServerGameSettings.getBankShopUrl();
        // The modal is parented to this object by default, then moved under the hosted dialog when
        // one exists.
        serverShopModal.transform.parent = transform;

        if(dialog != null) {
            serverShopModal.transform.parent = dialog.transform;
        }

        if (Camera.main != null)
        {
            // Places the modal 15 units along z from the main camera; a camera at z = -10 puts it
            // at z = 5. Without a main camera its z is left as instantiated.
            serverShopModal.transform.position = new Vector3(serverShopModal.transform.position.x, serverShopModal.transform.position.y, Camera.main.transform.position.z + 15.0f);
        }

        serverShopModal.handler = gameObject;
    }
        
    void OnReturn()
    {
    }

    void OnGCAchievements()
    {
        Debug.Log("OnGCAchievements");
    }
        
    void OnGCLeaderboard()
    {
        Debug.Log("OnGCLeaderboard");
    }

    protected void OnDisable()
    {
        base.OnDisable();
        // Detaches OnMailComposerFinished from the composer's result event when this object is
        // disabled.
        MailComposer.mailComposerFinishWithResult -= OnMailComposerFinished;
    }

    protected void OnQuit()
    {
        Application.Quit();
    }

    public void OnSendMail()
    {
        Debug.Log("OnSendMail");
        Flurry.LogEvent("ButtonInviteFriend");
        // The invite code is inserted into the translated body, and a store link is appended after
        // a newline.
        MailComposer.ShowMailComposer(Locale.TranslateMultiline("ad_mail__subj"),
                                      Locale.TranslateMultiline("ad_mail__body", InviteFriend.Instance.GetCode()) + "\nhttps://play.google.com/store/apps/details?id=com.dalvetra.DalroLia");
    }

    public void OnMailComposerFinished(string result)
    {
        Debug.Log("OnMailComposerFinished: " + result);
        // Short-circuiting means MailSent is called only for a "Sent" result. The message shows
        // only when MailSent also returns true.
        if (result == "Sent" && Model.Statistic.KnightSquadron.MailSent())
        {
            DialogMessageBox.ShowMessage(Locale.T("ad_mail__get_squadron_achievement"));
        }
    }

    void OnCloseFirstStartDialog()
    {
        CD.OnPve();
    }

    public void OnMoreGames()
    {
        Flurry.LogEvent("ButtonMoreGames");
    }
    
    public void OnSubscribe()
    {
        Flurry.LogEvent("ButtonNewsletter");
        Debug.Log("OnSubscribe:ShowNewsLetters");
    }
}
