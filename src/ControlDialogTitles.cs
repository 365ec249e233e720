/*
 * Shows the player's titles in four rarity tabs and lets the player mark one title as in use.
 * Start asks the server for the title list. The callback sorts the list, creates a single TitleBar
 * and fills it with the titles of the tab saved in the player's preferences. Tab handlers rebuild
 * that same bar for another rarity and save the choice. Use and un-use events come up from the
 * buttons through the bar. Each one resets isUsed flags, first on the visible buttons and then
 * across the whole list, based on the player's current title.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Model;
using static Lobby;

public class ControlDialogTitles : ControlDialogModal
{
    public TitleBar titleBarPrefab;
    public LayoutGrid grid;
    /// <summary>
    /// Holds one button per rarity tab. A tab's array index is also the rarity value used to filter
    /// titles.
    /// </summary>
    public UIButtonCustom[] tabs = new UIButtonCustom[rarityCount];

    public GameObject backgroungTitles;
    public SpriteText title;

    private const int rarityCount = 4;

    /// <summary>
    /// Holds only the buttons of the tab being shown. It is replaced on every tab switch.
    /// </summary>
    private List<TitleItemButton> titleButtons;
    private List<Title> titles;

    /// <summary>
    /// The button that most recently raised a select, use or un-use event.
    /// </summary>
    private TitleItemButton viewedTitleButton;

    private TitleBar bar;

    public override void Start()
    {
        Utils.SetMaterialColor(backgroungTitles, new Color(0.10980392f, 0.30980393f, 0f, 1f), false);

        base.Start();
        
        // Runs only after the server answers, so titles and bar stay null until then. Tab handlers
        // depend on both.
        ServerQuery.SuccessAction<Response> onTitlesLoaded =
            (response, caller) =>
        {
            titles = response.titles;
            // Order rules: titles in use come first, then accessible ones, then lower rarity. For
            // example, a used rarity-2 title sorts before an unused accessible rarity-0 title,
            // which sorts before a locked rarity-0 title.
            titles.Sort((x, y) =>
            {
                if (x.isUsed && !y.isUsed) return -1;
                
                if (!x.isUsed && y.isUsed) return 1;
                
                if (x.isAccessible && !y.isAccessible) return -1;
                
                if (!x.isAccessible && y.isAccessible) return 1;
                
                return x.rarity - y.rarity;
            });

            // The bar is created once per load, and later tab switches reuse it.
            bar = MonoBeahaviourExtension.Instantiate(titleBarPrefab);

            int index = LoadTab();

            InitBtnTitles(index);

            TutorialManager.GetInstance().Check(this);
        };
        
        // Hides the heading when its text would need more than two lines.
        if (title!=null)
            title.gameObject.SetActive(title.GetDisplayLineCount() <= 2);

        string downloadUrl = ServerGameSettings.getTitlesUrl();
        StartCoroutine(CD.serverQuery.GetResponse(downloadUrl, onTitlesLoaded));
    }

    private void InitBtnTitles(int rarity)
    {
        // Disables the chosen tab first, so it shows as current and cannot be pressed again.
        OnSelectTab(rarity);
        // TitleBar.Init only appends, so the old buttons and list items must be cleared first, or
        // tabs would pile up.
        bar.titleButtons.Clear();
        bar.layout.ClearList(true);
        
        // Points the bar at this dialog so that its relayed title events reach the handlers here.
        bar.handler = gameObject;
        
        TitleItemButton ctr = bar.Init(titles.FindAll(t => t.rarity == rarity));
        bar.SelectFirst();
        
        if (bar.GetButtonsList() != null)
        {
            // Stores the bar's own list by reference, so later Init calls on the bar change what
            // this field sees.
            titleButtons = bar.GetButtonsList();
        }
        
        Utils.SetParent(bar.transform, grid.transform);        
        
        CD.SceneChange(ScreenType.title);
        
        grid.Refresh();
    }

    void OnSelectTab(int tab)
    {
        for (int i = 0; i < tabs.Length; i++)
        {
            if (i == tab)
            {
                // Setting the default state as well keeps the button from falling back to NORMAL
                // after an interaction.
                tabs[i].defaultControlState = UIButton.CONTROL_STATE.DISABLED;
                tabs[i].SetControlState(UIButton.CONTROL_STATE.DISABLED);
            }
            else
            {
                tabs[i].defaultControlState = UIButton.CONTROL_STATE.NORMAL;
                tabs[i].SetControlState(UIButton.CONTROL_STATE.NORMAL);
            }
        }
    }

    private void OnSelectRarity1()
    {        
        // Each tab handler shows rarity N-1 and saves that index as the remembered tab.
        InitBtnTitles(0);
        SaveTab(0);
    }

    private void OnSelectRarity2()
    {
        InitBtnTitles(1);
						
        SaveTab(1);
    }
    private void OnSelectRarity3()
    {
        InitBtnTitles(2);
						
        SaveTab(2);
    }
    private void OnSelectRarity4()
    {
        InitBtnTitles(3);

        SaveTab(3);
    }

    private void OnSelectTitle(TitleItemButton ctr)
    {
        viewedTitleButton = ctr;

        // Selecting a locked title only refreshes that button's look. See OnConfirm.
        OnConfirm();
    }

    private void OnDisabledTitle(TitleItemButton ctr)
    {
    }

    protected override void OnDialogCancel()
    {
        // Switches the scene back to the profile screen before the base class closes the dialog.
        CD.SceneChange(ScreenType.profile);
        base.OnDialogCancel();
    }

    private void OnCancel()
    {
        viewedTitleButton.UpdateState();
    }

    private void OnUnUseTitle(TitleItemButton ctrl)
    {
        viewedTitleButton = ctrl;
        
        // Clears every button in the current tab, not just the one that raised the event.
        foreach (TitleItemButton item in titleButtons)
        {
            item.title.isUsed = false;
            item.UpdateState();
        }
        
        UpdateTitles();
    }

    private void OnUseTitle(TitleItemButton ctrl)
    {
        viewedTitleButton = ctrl;

        foreach (TitleItemButton item in titleButtons)
        {
            // Clears any other used title in this tab, so that at most one there stays marked.
            if (item.title.isUsed && item != viewedTitleButton)
            {
                item.title.isUsed = false;
            }
            item.UpdateState();
        }
		UpdateTitles();
    }

    /// <summary>
    /// Rebuilds isUsed for every loaded title, including other tabs, from the player's current
    /// title name. If the player has no title, all flags end up false.
    /// </summary>
    private void UpdateTitles()
    {
        foreach (Title title in titles)
        {
            title.isUsed = false;
            if (CD.player.title != null && title.name == CD.player.title.name)
            {
                title.isUsed = true;
            }          
        }
    }

    /// <summary>
    /// Static, so other code can set the tab before the dialog opens. The value goes into the
    /// "DialogTitlesTab" preference node.
    /// </summary>
    public static void SaveTab(int _index)
    {
        var prefs = CD.player.personalSettings.GetPrefs();
        Preferences dialogTitlesTabPrefs = prefs.GetNode("DialogTitlesTab");
        dialogTitlesTabPrefs.SetInt("Tab", _index);
    }

    protected int LoadTab()
    {
        var prefs = CD.player.personalSettings.GetPrefs();
        Preferences dialogTitlesTabPrefs = prefs.GetNode("DialogTitlesTab");
        // The result is used directly as both the tab index and the rarity filter.
        return dialogTitlesTabPrefs.GetInt("Tab");
    }

    private void OnUse()
    {
        // Uses the first button of the current tab, which assumes the tab has at least one title.
        bar.titleButtons[0].OnUseTitle();
    }

    private void OnConfirm()
    {
        // For a locked title, only the button state is refreshed and nothing else is done.
        if (viewedTitleButton.title.isAccessible == false)
        {
            viewedTitleButton.UpdateState();
            return;
        }
		
    }

    /// <summary>
    /// Server reply for the title list. Only titles is read here.
    /// </summary>
    public class Response
    {
        public PlayerProfile playerProfile;
        public List<Title> titles;
		public Reward reward;
    }
}
