/*
 * Runs the nickname entry dialog and its server check. ShowEnterNickNameDialog builds a message
 * box from the prefab, prefills the current name and routes confirm to OnEditNickConfirm. Names
 * shorter than 2 characters, and names the server reports as used, show an error whose button
 * reopens the dialog. An accepted name raises the event and closes the dialog. CloseDialog marks
 * the first rename as done, then runs the success callback or, without one, marks the profile
 * tutorial shown and moves to the profile screen. Reopening through TryShowEnterNicknameDialog
 * passes no callback, so after a retry the profile-screen path is taken.
 */
using UnityEngine;
using System;

public class DialogEditNick : ControlDialog {
  public DialogMessageBox editNickDialogPrefab;

  /// <summary>
  /// Starts as the player's name in Awake and then holds the last text the user typed, so a
  /// reopened dialog shows it.
  /// </summary>
  public string name;
  public bool requireSetNewName = false;

  private System.Action OnSuccess;
  public bool OnlyCheckIfExist = false;

  void Awake() {
    name = CD.player.name;
  }
  
  public void TryShowEnterNicknameDialog() {
    ShowEnterNickNameDialog();
  }

  public void ShowEnterNickNameDialog(System.Action onSuccess = null) {
    DialogMessageBox edit = (DialogMessageBox)editNickDialogPrefab.CreateInstance(gameObject);
    edit.SetText(Locale.T("settings_edit_nickname"));
    UITextField textField = edit.GetComponentInChildren<UITextField>();
    SpriteText text = edit.GetComponentInChildren<SpriteText>();
    // When a new name is required, the field starts empty and cancel is routed to confirm as well.
    if (requireSetNewName) {
      name = string.Empty;
    }
    textField.Text = name;
    if (name == null || name ==string.Empty) {
      name = string.Empty;
      textField.Text = string.Empty;
      text.text = "Enter your name";
    }
    OnSuccess = onSuccess;
    edit.eventName = "OnEditNickConfirm";
    edit.eventNameCancel = requireSetNewName ? "OnEditNickConfirm" : "OnDialogCancel";
  }

  public void OnEditNickConfirm(Control control) {
    UITextField textField = control.GetComponentInChildren<UITextField>();
    // Texts of 0 or 1 characters are rejected without a server call.
    if (textField.Text == string.Empty || textField.Text.Length < 2) {
      DialogMessageBox dlg = DialogMessageBox.ShowMessage(gameObject, Locale.T("settings_edit_nickname_symbols"));
      dlg.eventName = "TryShowEnterNicknameDialog";
      name = textField.Text;
    } else {
      name = textField.Text;
    ServerQuery.SuccessAction<DialogEditNick.Response> successAction = delegate(DialogEditNick.Response response, ControlDialogAsync asyncDialog) {
      if (response.used) {
        DialogMessageBox dlg = DialogMessageBox.ShowMessage(gameObject, Locale.T("server__settings_name_is_used"));
        dlg.transform.localPosition += new Vector3(0, 0, -10);
        dlg.eventName = "TryShowEnterNicknameDialog";
      } else {
        RaiseEvent();
        CloseDialog();
      }
    };
    byte[] bytes = System.Text.Encoding.UTF8.GetBytes(name);
    name = System.Text.Encoding.UTF8.GetString(bytes);
    // The request body is JSON carrying the nick and the onlyCheckIfExist flag.
    string jdata = MiniJSON.JsonEncode(new DialogEditNick.Request(name, OnlyCheckIfExist));
    string url = ServerGameSettings.getNickUpdateUrl();
    StartCoroutine(CD.serverQuery.GetResponse(url, successAction, jdata));
    }
  }

  public class Response {
    public Model.PlayerProfile playerProfile;
    public bool used = true;
  }

  public class Request {
    public string nick = string.Empty;
    public bool onlyCheckIfExist;
    public Request(string nick, bool onlyCheckIfExist) {
      this.nick = nick;
      this.onlyCheckIfExist = onlyCheckIfExist;
    }
  }

  /// <summary>
  /// Accepts only A–Z, a–z, 0–9 and the characters -_=+*!; an empty string passes.
  /// </summary>
  private bool isAssciiOrNumber(string name) {
    foreach (char c in name) {
      if (!isAssciiOrNumber(c)) {
        return false;
      }
    }
    return true;
  }

  private bool isAssciiOrNumber(char c) {
    if (c >= 'A' && c <= 'Z') {
      return true;
    }
    if (c >= 'a' && c <= 'z') {
      return true;
    }
    if (c >= '0' && c <= '9') {
      return true;
    }
    if ("-_=+*!".Contains(c.ToString())) {
      return true;
    }
    return false;
  }

  public override void CloseDialog() {
    CD.player.personalSettings.SetCompleteFirstChangeName();
    if (OnSuccess != null) {
      OnSuccess();
    } else {
      TutorialManager.SetProfileTutorialShown();
      CD.SceneChange(ScreenType.profile);
    }
    base.CloseDialog();
  }
}
