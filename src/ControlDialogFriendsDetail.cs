/*
 * Hosts three friend sub-dialogs behind tab buttons: the friends list, search, and requests. Each
 * tab's dialog is instantiated once, parented under this object, and cached in `windows` by tab
 * index. Switching tabs never destroys a window. `ClearWindow` pushes every cached window to z =
 * -10000, and the chosen one is moved back to the origin. The selected tab index is stored in the
 * player's personal prefs, so the dialog reopens on the last tab, and it defaults to tab 1 when
 * nothing is saved.
 */
using System.Collections.Generic;
using UnityEngine;

public class ControlDialogFriendsDetail : ControlNavigationDialogItem
{
    public ControlDialogFriendsList friendsListPrefab;
    public ControlDialogAddFriends findFriendsPrefab;
    public ControlDialogFriendsRequests requestFriendsPrefab;

    public UIButtonCustom[] tabs;
    public SpriteLabel caption;

    private ControlDialog currentWindow;

    private int tab = 0;
    private bool isClosed;

    private Dictionary<int, ControlDialog> windows = new Dictionary<int, ControlDialog>();

    private void OnBack()
    {
        CD.OnCloseCurrentScene();
    }

    /// <summary>
    /// On opening, the saved tab is shown without being written back to the prefs.
    /// </summary>
    public void Start()
    {
        tab = LoadTab();
        InitTab(tab);
    }

    /// <summary>
    /// Any index other than 0, 1 or 2 falls back to the search dialog but is still cached under
    /// that index. `windows.Add` throws if the key is already present, so this is only meant for
    /// the first window.
    /// </summary>
    public void InitTab(int currTab)
    {
        OnSelectTab(currTab);

        switch (currTab)
        {
            case 0:
                currentWindow = (ControlDialog)Instantiate(friendsListPrefab);
                break;
            case 1:
                currentWindow = (ControlDialog)Instantiate(findFriendsPrefab);
                break;
            case 2:
                currentWindow = (ControlDialog)Instantiate(requestFriendsPrefab);
                break;
            default:
                currentWindow = (ControlDialog)Instantiate(findFriendsPrefab);
                break;
        }

        Utils.SetParent(currentWindow.transform, transform);
        windows.Add(currTab, currentWindow);
    }

    protected override void OnDialogClose()
    {
        base.OnDialogClose();
        isClosed = true;
    }

    /// <summary>
    /// Hides windows by moving them far back on z rather than deactivating them, so each keeps its
    /// state for when it is shown again.
    /// </summary>
    private void ClearWindow()
    {
        foreach (KeyValuePair<int, ControlDialog> entry in windows)
        {
            entry.Value.transform.localPosition = new Vector3(0f, 0f, -10000);
        }
    }

    /// <summary>
    /// The early return compares against the persisted tab, not the one on screen. Since `Start`
    /// shows the saved tab, pressing it again does nothing.
    /// </summary>
    public void OnFriendsList()
    {
        tab = 0;

        if (LoadTab() == tab)
        {
            return;
        }

        OnSelectTab(tab);
        ClearWindow();

        // The choice is saved before the window is shown or created, so the next `LoadTab`
        // reflects it.
        SaveTab(tab);

        // Windows made earlier are only moved back to the origin. A new instance is created only
        // on the first visit to this tab.
        if (windows.ContainsKey(tab))
        {
            windows[tab].transform.localPosition = new Vector3(0f, 0f, 0f);
        }
        else
        {
            currentWindow = (ControlDialog)Instantiate(friendsListPrefab);
            Utils.SetParent(currentWindow.transform, transform);
            windows.Add(tab, currentWindow);
        }
    }

    /// <summary>
    /// Same flow as `OnFriendsList`, for tab 1 and the search prefab.
    /// </summary>
    public void OnSearchFriends()
    {
        tab = 1;
        if (LoadTab() == tab)
        {
            return;
        }

        OnSelectTab(tab);
        ClearWindow();

        SaveTab(tab);

        if (windows.ContainsKey(tab))
        {
            windows[tab].transform.localPosition = new Vector3(0f, 0f, 0f);
        }
        else
        {
            currentWindow = (ControlDialog)Instantiate(findFriendsPrefab);
            Utils.SetParent(currentWindow.transform, transform);
            windows.Add(tab, currentWindow);
        }
    }

    /// <summary>
    /// Same flow as `OnFriendsList`, for tab 2 and the requests prefab.
    /// </summary>
    public void OnFriendsRequests()
    {
        tab = 2;

        if (LoadTab() == tab)
        {
            return;
        }

        OnSelectTab(tab);
        ClearWindow();

        SaveTab(tab);

        if (windows.ContainsKey(tab))
        {
            windows[tab].transform.localPosition = new Vector3(0f, 0f, 0f);
        }
        else
        {
            currentWindow = (ControlDialog)Instantiate(requestFriendsPrefab);
            Utils.SetParent(currentWindow.transform, transform);
            windows.Add(tab, currentWindow);
        }
    }

    /// <summary>
    /// Writes the tab index under key "Tab" in the node whose name is given below. `LoadTab` must
    /// use the same node and key strings to read it back.
    /// </summary>
    public static void SaveTab(int _index)
    {
        var prefs = CD.player.personalSettings.GetPrefs();
        var friendsDetailPrefs = prefs.GetNode("DialogFriendsDatail");
        friendsDetailPrefs.SetInt("Tab", _index);
    }

    protected int LoadTab()
    {
        var prefs = CD.player.personalSettings.GetPrefs();
        var friendsDetailPrefs = prefs.GetNode("DialogFriendsDatail");
        // Falls back to 1, the search tab, when no tab has been saved.
        return friendsDetailPrefs.GetInt("Tab", 1);
    }

    /// <summary>
    /// The active tab's button is disabled so it cannot be pressed again, and all others are reset
    /// to normal. Both the default and the current state are set on each button. The caption
    /// follows the index and is blank for unknown values.
    /// </summary>
    private void OnSelectTab(int tab)
    {
        for (int i = 0; i < tabs.Length; i++)
        {
            if (i == tab)
            {
                tabs[i].defaultControlState = UIButton.CONTROL_STATE.DISABLED;
                tabs[i].SetControlState(UIButton.CONTROL_STATE.DISABLED);
            }
            else
            {
                tabs[i].defaultControlState = UIButton.CONTROL_STATE.NORMAL;
                tabs[i].SetControlState(UIButton.CONTROL_STATE.NORMAL);
            }
        }

        switch (tab)
        {
            case 0:
                caption.Text = Locale.T("friends_add__friends_list");
                break;
            case 1:
                caption.Text = Locale.T("friends_add__search_header");
                break;
            case 2:
                caption.Text = Locale.T("friends_add__requests");
                break;
            default:
                caption.Text = string.Empty;
                break;
        }
    }
}
