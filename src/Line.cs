/*
 * Holds the account side of login: the member number that CD stores and reuses on reconnect, the
 * guest or authorized state, and callbacks that restart CD's login after a logout or account
 * reset. It also requests type-specific prizes from the server and shows the gold reward. Login
 * failures go either to subscribers or to CD's connection-lost retry.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Model;

public class Line : MonoBehaviour
{

    public delegate void LoginHandler(string lineId);
    public delegate void LoginFailed();
    /// <summary>
    /// Static events, cleared in OnDestroy so their handlers don't outlive this component.
    /// </summary>
    public static event LoginFailed OnLoginFailed;
	public static event LoginHandler OnDidLogin;
    public const string GestToLineLogin = "guestToLine";

    public long _memberNo;

    bool logging = false;
    bool try_login_as_line_user = false;
    bool unity_account_logined = false;
    bool unit_guest_login = true;

    /// <summary>
    /// Outside the editor an account counts as authorized unless a line-user login is in progress;
    /// in the editor both the guest-login and account-login flags must also be set.
    /// </summary>
    public bool isAccountAuthorized {
        get {
            if(try_login_as_line_user) return false;
            if(Application.isEditor) {
                return unit_guest_login && unity_account_logined;
            }
            return true;
        }
    }

    public bool isGuest {
        get {
            return !isAccountAuthorized;
        }
    }

    /// <summary>
    /// Starts the account login for a guest and reports whether it did.
    /// </summary>
    public bool CheckToGuest() {
        if(isGuest) {
            CD.core.LoginAsLineUser();
            return true;
        }
        return false;
    }

    string _currentLineId;
    LineMessage.Type currentType;

    void Awake()
    {

    }// #end Awake

    void OnDestroy() {
        OnDidLogin = null;
        OnLoginFailed = null;
    }

    public void OnAfterLogout() {
        Debug.LogError("OnAfterLogout");
        CD.Get.SSLogin();
    }

    public void OnAfterMappingToAccount() {
        Debug.LogError("OnAfterMappingToAccount");
    }

    public void OnAfterResetAccount() {
        Debug.LogError("OnAfterResetAccount");
        CD.Get.SSLogin();
    }

    public void LoginToLine()
    {

    }// #end LoginToLine
    

    public void LoginAsLineUser() 
    {
    }

    bool isShowDebugWarning = false;

    void OnApplicationPause(bool pauseStatus)
    {
    }// #end OnApplicationPause()
	
    public string lineId
    {
        get { return string.Empty; }
    }

    /// <summary>
    /// Set by CD.DalroLiaLogin and read back when reconnecting.
    /// </summary>
    public long memberNo
    {
        get { return _memberNo; }
        set { _memberNo = value; }
    }

    public string ticket
    {
        get { return "some_ticket"; }
    }

    public string GetLinePlayerName()
    {
        return CD.player.knight.name;
    }

    public string GetLinePlayerImage()
    {
        return string.Empty;
    }

    public string GetLinePlayerMid()
    {
        return CD.player.personalSettings.GetMid();
    }

    public bool isLaunchingOk()
    {
        return true;
    }//#end isLaunchingOk

    public void FightWithOpponent(long tournamentId, string opponentId)
    {
        List<long> ids = new List<long>();
        long idLong = 0;
        long.TryParse(opponentId, out idLong);
        ids.Add(idLong);

        string paramUrl = "fight://" + tournamentId.ToString() + "&" + CD.core.memberNo.ToString();
        string message = Locale.T("line_fight_text");
    }// #end FightWithOpponent

    /// <summary>
    /// Failure subscribers take precedence; with none, the one-second connection-lost retry runs
    /// unless the waiting-for-server dialog already shows an error.
    /// </summary>
    void HandleLoginFailed() {
        if(OnLoginFailed != null) {
            OnLoginFailed();
        } else {
            if(!ControlDialogWaitingForServer.HasError()) {
                CD.Get.ToOnConnectionLost();
            }
        }
    }

    public class Response {
        public int gold;
        public int crystals;
        public PlayerProfile playerProfile;
    }

    /// <summary>
    /// Requests the prize for the given message type, which is named in the URL by its enum name.
    /// </summary>
    public void OnLinePrizes(LineMessage.Type type) {
        string url = ServerGameSettings.getLinePrizesUrl(type.ToString());

        ServerQuery.SuccessAction<Response> action = delegate (Response response, ControlDialogAsync async) {
            // The reward box appears only for a nonzero gold prize and outside battle; its event
            // names are blanked and it is placed at local z -90.
            if(response.gold != 0 && !CD.HasBattleScene()) {
				DialogMessageBox dialog = DialogMessageBox.ShowRewardMessage(this.gameObject, 
				                                                             Locale.T("prize_reward_caption"), 
				                                                             new Model.Price(response.gold, response.crystals), 
				                                                             Locale.T("prize_reward_caption"));
                dialog.eventName = string.Empty;
                dialog.eventNameCancel = string.Empty;
                dialog.transform.localPosition = new Vector3(0f, 0f, -90f);
            }
        };

        StartCoroutine(CD.serverQuery.GetResponse<Response>(url, action, string.Empty, true));
    }
}// #end Line class
