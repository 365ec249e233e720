/*
 * Settings dialog that hides the profile-change button for guests and moves the main-menu and
 * nick-edit buttons into a two-button layout. Its nick action replaces it with a nick-editing
 * dialog that takes over this dialog's parent and handler.
 */
using UnityEngine;

public class DialogCommonSettings : ControlDialog
{
    public GameObject changeProfileButton;
    public GameObject mainMenuButton;
    public GameObject editNickButton;
    public DialogEditNick editNickPrefab;

    void Start()
    {
        if ( CD.core.isGuest )
        {
            mainMenuButton.transform.localPosition = new Vector3(55,-18,-1);
            editNickButton.transform.localPosition = new Vector3(-55,-18,-1);
        }
        changeProfileButton.SetActiveRecursively( !CD.core.isGuest );
    }
    
    public void OnMainMenu()
    {
        Debug.LogError("Depracated!!!");
    }

    public void OnChangeProfile()
    {
        CD.Get.OnChangeCareer();
    }

    public void OnEditNick()
    {
        DialogEditNick dialog = MonoBeahaviourExtension.Instantiate<DialogEditNick>(editNickPrefab);
        dialog.transform.parent = this.transform.parent;
        dialog.handler = handler;
        // The new dialog already holds the parent and handler, so closing this one first leaves
        // the nick dialog as the only one shown.
        CloseDialog();
        dialog.ShowEnterNickNameDialog(null);
    }
}
