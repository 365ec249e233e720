/*
 * A dialog for inviting friends, with its own scroll list, row prefabs and a tracking list of
 * invite rows. On Start it compresses Z and calls `Sync`. It also has helpers that show a one-time
 * naming notice, clear the list and add a captioned empty row.
 */
using System.Collections.Generic;
using UnityEngine;


public class ControlDialogFriendsInvite : ControlDialog
{
    public UIScrollList scroll;

    public ControlFriendsLineInvite cellPrefab;
    public ControlEmptyLine cellEmptyPrefab;
    private float friendsCount = 0f;
    public ISpriteLabel addFriendsText;
    private float syncTime = 10;

    private List<ControlFriendsLineInvite> friendsForInvite = new List<ControlFriendsLineInvite>();

    public override void Start()
    {
        base.Start();
        //Compress Z
        Utils.CompressZ(transform);
        Sync();
    }

    /// <summary>
    /// The notice appears only while the common-settings flag is false. The flag is then set and
    /// saved, so it shows once per device settings store.
    /// </summary>
    private void CheckUseRealNameTerms()
    {
        Preferences prefs = Model.CommonSettings.Get.GetPrefs();

        if (!prefs.GetBool("use_nick_term_invite_friend"))
        {
            DialogMessageBox.ShowMessage(Locale.T("use_nick_term"));
            prefs.SetBool("use_nick_term_invite_friend", true);
            prefs.Save();
        }
    }

    private void Sync()
    {
    }

    /// <summary>
    /// `GetChild(0)` assumes the scroll has at least one child to act as the item container.
    /// </summary>
    private void Clear()
    {
        friendsForInvite.Clear();
        scroll.ClearList(true);
        TransformExtension.DestroyAllChildren(scroll.transform.GetChild(0));
    }
    private void OnBack()
    {
        CD.OnCloseCurrentScene();
    }

    /// <summary>
    /// The row is named by the current child count and added to the scroll before its caption is
    /// set.
    /// </summary>
    private ControlEmptyLine AddEmptyCell(string caption)
    {
        ControlEmptyLine line = (ControlEmptyLine)Instantiate(cellEmptyPrefab);
        line.gameObject.name = scroll.transform.GetChildCount().ToString();

        scroll.AddItem(line.gameObject);

        line.Init(caption);
        line.handler = gameObject;
        return line;
    }
}
