/*
 * Shows a battle-history dialog with five tabs: duel results, friend-battle results, personal
 * statistics, and campaign and trophy leaderboards. The parameterless Init fetches a Response from
 * the server and passes it to Init(Response), which stores the two result lists and the
 * leaderboard and reopens the last saved tab. Init(List) instead shows only a given offline list
 * and hides every tab button. Each tab switch sets the shared type field and calls RefreshDialog.
 * RefreshDialog updates the buttons and title, clears both scroll lists, fills the one the tab
 * needs, and saves the tab to player preferences.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ControlDialogPrizeOfflineList : ControlDialog
{
    /// <summary>
    /// Server payload that Init(Response) unpacks. The two result lists start empty, while
    /// leaderboard stays null unless the response carries it.
    /// </summary>
    public class Response
    {
        public Leaderboard leaderboard;
        public List<Model.OfflineResult> offlineResults = new List<Model.OfflineResult>();
        public List<Model.OfflineResult> onlineResults = new List<Model.OfflineResult>();
    };
    /// <summary>
    /// One leaderboard row, passed whole to ControlStatisticsLine.Init in AddCell.
    /// </summary>
    public class PlayerInfo
    {
        public string name;
        public long memberNo;
        public int level;
        public int position;
        public int rating;
        public string country;
        public string career;
        public string rank;
        public string color;
    };
    public class Leaderboard
    {
        public List<PlayerInfo> campaign;
        public List<PlayerInfo> trophies;
    }

    private enum Type
    {
        OnlineResults,
        OfflineResults,     // Бои с другом
        Statistics,
        Campaign,
        Trophies,
    }

    public	SpriteLabel								emptyListText;
	public	UIScrollList							scroll;
    public  UIScrollList                            scrollRanking;
    public  SpriteLabel                             title;

	public	ControlPrizeOfflineItem					cellPrefab;
    public  ControlPrizeOfflineItem                 cellOnlinePrefab;
	public	ControlStatisticsLine					cellRankingPrefab;
	
	private	List<Model.OfflineResult>				offlineResults = null;
	private	List<Model.OfflineResult>				onlineResults = null;
    /// <summary>
    /// Replaced by the server's leaderboard in Init(Response), so it can become null. RefreshTable
    /// checks for that.
    /// </summary>
    private Leaderboard                             leaderboard = new Leaderboard();

    public	UIButtonCustom	                        onlineButton;
	public	UIButtonCustom						    offlineButton;
    public  UIButtonCustom                          statisticsButton;
    public  UIButtonCustom                          campaignScoreButton;
    public  UIButtonCustom                          duelScoreButton;

    public GameObject blocker;
    
	/// <summary>
	/// The active tab. It drives GetResultsList, SetButtons, RefreshDialog and the prefab choice in
	/// AddItem, and its int value is what SaveTab and LoadTab persist.
	/// </summary>
	private	Type									type = Type.OnlineResults;	

	/// <summary>
	/// Requests the history from the server and keeps the blocker visible until the success
	/// callback hides it and fills the dialog. No failure callback is passed here, so the blocker
	/// is only hidden on success.
	/// </summary>
	public void Init ()
	{
        ServerQuery.SuccessAction<ControlDialogPrizeOfflineList.Response> successAction = delegate(ControlDialogPrizeOfflineList.Response response, ControlDialogAsync async)
        {
            blocker.SetActive(false);
            Init(response);
        };
        blocker.SetActive(true);

        var url = ServerGameSettings.getHistoryUrl();
        StartCoroutine(CD.serverQuery.GetResponse<ControlDialogPrizeOfflineList.Response>(url, successAction, string.Empty, false));
	}

    public void Init(ControlDialogPrizeOfflineList.Response response)
    {
        // Unity's overloaded equality makes a destroyed component compare equal to null. This
        // returns early if the dialog was closed before the server response arrived.
        if (this == null) return;

        offlineResults = response.offlineResults;
        onlineResults = response.onlineResults;
        leaderboard = response.leaderboard;

        // Restores the last tab the player viewed, falling back to OnlineResults when nothing is
        // saved.
        type = (Type)LoadTab();

        RefreshDialog();
    }

    /// <summary>
    /// Offline-only mode for a list supplied by the caller. RefreshDialog runs before the buttons
    /// are hidden, so it also saves OfflineResults as the tab, and a later server-driven Init
    /// reopens that tab.
    /// </summary>
    public void Init(List<Model.OfflineResult> results)
	{
		offlineResults = results;
		type = Type.OfflineResults;
		RefreshDialog();
        statisticsButton.gameObject.SetActive(false);
        campaignScoreButton.gameObject.SetActive(false);
        duelScoreButton.gameObject.SetActive(false);
        onlineButton.gameObject.SetActive(false);
        offlineButton.gameObject.SetActive(false);
	}

	/// <summary>
	/// Every type other than OnlineResults maps to the offline list. Only the two list tabs reach
	/// this, through RefreshList and AddItem.
	/// </summary>
	private List<Model.OfflineResult> GetResultsList()
	{
		return type == Type.OnlineResults ? onlineResults : offlineResults;
	}

	private void OnClose ()
	{
		OnDialogCancel(this);
	}

	private void OnOfflineHistory()
	{
		type = Type.OfflineResults;
		RefreshDialog();
	}

	private void OnOnlineHistory()
	{
		type = Type.OnlineResults;
		RefreshDialog();
	}

    private void OnStatistics()
    {
        type = Type.Statistics;
        RefreshDialog();
    }

    private void OnTrophiesRating()
    {
        type = Type.Trophies;
        RefreshDialog();
    }

    private void OnCampaignRating()
    {
        type = Type.Campaign;
        RefreshDialog();
    }

    /// <summary>
    /// Fills emptyListText with one localized "label: value" line per counter, joined by newlines.
    /// The statistics tab reuses the empty-list label as its text area, since Clear has hidden both
    /// scroll lists.
    /// </summary>
    private void ShowStatistics()
    {
        Statistics.Instance.LoadStatisticsOnServer();

        string space = " ";
        string colon = ":";
        string newLine = "\n";

        string hits = Locale.T("statistics_hits") + colon + space + Statistics.Instance.hits;
        string battlesCount = Locale.T("statistics_battles_count") + colon + space + Statistics.Instance.battlesCount;
        string winsCount = Locale.T("statistics_wins_count") + colon + space + Statistics.Instance.winsCount;

        Log.TODO("TODO rewrite time handler");
        TimeSpan inGameTimeSpan = TimeSpan.FromSeconds(Statistics.Instance.timeInGame);
        string timeInGameResult = 
            string.Format("{0:D1}h {1:D1}m {2:D1}s",
                          inGameTimeSpan.Hours,
                          inGameTimeSpan.Minutes,
                          inGameTimeSpan.Seconds);

        string timeInGame = Locale.T("statistics_time_in_game") + colon + space + timeInGameResult;

        string damageInflicted = Locale.T("statistics_damage_inflicted") + colon + space + Statistics.Instance.damageInflicted;
        string maxRating = Locale.T("statistics_max_pvp_rating") + colon + space + Statistics.Instance.maxPVPRating;
        string downedHelmetsCount = Locale.T("statistics_downed_helmets_count") + colon + space + Statistics.Instance.downedHelmetsCount;
        string destroyedShieldsCount = Locale.T("statistics_destroyed_shields_count") + colon + space + Statistics.Instance.destroyedSheildsCount;

        emptyListText.Text = hits + newLine
            + battlesCount + newLine
            + winsCount + newLine
            + damageInflicted + newLine
            + maxRating + newLine
            + downedHelmetsCount + newLine
            + destroyedShieldsCount;
    }

    /// <summary>
    /// Disables the button of the active tab so it cannot be pressed again, and leaves the others
    /// normal. Setting defaultControlState as well keeps that state as the button's resting state.
    /// </summary>
    private void SetButtons()
    {
		onlineButton.SetControlState(type == Type.OnlineResults ? UIButton.CONTROL_STATE.DISABLED : UIButton.CONTROL_STATE.NORMAL);
		onlineButton.defaultControlState = type == Type.OnlineResults ? UIButton.CONTROL_STATE.DISABLED : UIButton.CONTROL_STATE.NORMAL;

		offlineButton.SetControlState(type == Type.OfflineResults ? UIButton.CONTROL_STATE.DISABLED : UIButton.CONTROL_STATE.NORMAL);
		offlineButton.defaultControlState = type == Type.OfflineResults ? UIButton.CONTROL_STATE.DISABLED : UIButton.CONTROL_STATE.NORMAL;

        statisticsButton.SetControlState(type == Type.Statistics ? UIButton.CONTROL_STATE.DISABLED : UIButton.CONTROL_STATE.NORMAL);
        statisticsButton.defaultControlState = type == Type.Statistics ? UIButton.CONTROL_STATE.DISABLED : UIButton.CONTROL_STATE.NORMAL;

        campaignScoreButton.SetControlState(type == Type.Campaign ? UIButton.CONTROL_STATE.DISABLED : UIButton.CONTROL_STATE.NORMAL);
        campaignScoreButton.defaultControlState = type == Type.Campaign ? UIButton.CONTROL_STATE.DISABLED : UIButton.CONTROL_STATE.NORMAL;

        duelScoreButton.SetControlState(type == Type.Trophies ? UIButton.CONTROL_STATE.DISABLED : UIButton.CONTROL_STATE.NORMAL);
        duelScoreButton.defaultControlState = type == Type.Trophies ? UIButton.CONTROL_STATE.DISABLED : UIButton.CONTROL_STATE.NORMAL;

		// Only the two list tabs set a placeholder message. RefreshList clears it again when its
		// list has rows, and ShowStatistics overwrites it.
		emptyListText.Text = string.Empty; 
        switch (type)
        {
            case Type.OfflineResults:
                title.Text = Locale.T("history_friend");
                emptyListText.Text = Locale.T("dialog_offline_battles_empty");
                break;

            case Type.OnlineResults:
                title.Text = Locale.T("history_duel");
                emptyListText.Text = Locale.T("dialog_duel_history_empty");
                break;

            case Type.Statistics:
                title.Text = Locale.T("statistics_title");
                break;

            case Type.Campaign:
                title.Text = Locale.T("campaing_scrores_caption");
                break;

            case Type.Trophies:
                title.Text = Locale.T("pvp_scrores_caption");
                break;
        }
    }

	/// <summary>
	/// Order matters here. SetButtons writes the placeholder before the list is filled, and Clear
	/// removes old rows and hides both scrolls before the tab-specific fill re-shows one of them.
	/// The tab is saved on every refresh, not only on user clicks.
	/// </summary>
	private void RefreshDialog()
    {		
		SetButtons();		
		Clear();		

        switch (type)
        {
            case Type.OfflineResults:
                RefreshList();
                break;
            case Type.OnlineResults:
                RefreshList();
                break;
            case Type.Campaign:
                RefreshTable();
                break;
            case Type.Trophies:
                RefreshTable();
                break;
            case Type.Statistics:
                ShowStatistics();
                break;
        }
        SaveTab((int)type);
	}

	/// <summary>
	/// A null list returns after the scroll is shown, so the placeholder message stays. Rows are
	/// numbered from 1, for example three results get 1, 2 and 3.
	/// </summary>
	private void RefreshList()
	{
		scroll.gameObject.SetActive(true);

		List<Model.OfflineResult> results = GetResultsList();
		if (results == null) return;
		
		int rowNumber = 1;
		
		if (results != null && results.Count != 0)
		{
			emptyListText.Text = string.Empty;
		}
		
		foreach(Model.OfflineResult result in results)
		{
			AddItem(result, rowNumber);
			rowNumber++;
		}
	}

    private void RefreshTable()
    {
        scrollRanking.gameObject.SetActive(true);

        // Both leaderboard lists must be present, even though only one is shown.
        if (leaderboard == null || leaderboard.campaign == null || leaderboard.trophies == null) return;

        switch (type)
        {
            case Type.Campaign:
                foreach(var item in leaderboard.campaign)
                    AddCell(item);
                break;
            case Type.Trophies:
                foreach (var item in leaderboard.trophies)
                    AddCell(item);
                break;
        }
    }

	private void Clear()
	{
		// Passing true to ClearList presumably destroys the old row objects. Hiding both scrolls
		// lets the refresh show only the one the tab needs.
		scroll.ClearList(true);
        scrollRanking.ClearList (true);
        scroll.gameObject.SetActive(false);
        scrollRanking.gameObject.SetActive(false);
	}
	
	private void AddItem(Model.OfflineResult result, int rowNumber)
	{
		// Online results use cellOnlinePrefab and all others use cellPrefab.
		ControlPrizeOfflineItem item = (ControlPrizeOfflineItem)Instantiate(type == Type.OnlineResults ? cellOnlinePrefab : cellPrefab);
        item.handled = result.handled;

		// The name is taken from the child count before the item is added, so rows are named 0, 1,
		// 2 and so on, in order.
		item.gameObject.name = scroll.transform.GetChildCount().ToString();
        item.Init(result, rowNumber);
		scroll.AddItem(item.gameObject);
    }

    private void AddCell(PlayerInfo playerInfo)
    {
        ControlStatisticsLine item = (ControlStatisticsLine)Instantiate(cellRankingPrefab);
        // The second argument is true only on the campaign tab and false for trophies.
        item.Init(playerInfo, type == Type.Campaign);
        scrollRanking.AddItem(item.gameObject);
    }

	/// <summary>
	/// Declared with new, so it hides an inherited member of the same name. It stores the tab index
	/// under key "Tab" in the "DialogOfflineList" preferences node.
	/// </summary>
	new public static void SaveTab(int _index)
	{
		Preferences      prefs     = CD.player.personalSettings.GetPrefs();
		Preferences		 offlineListPrefs     = prefs.GetNode("DialogOfflineList");
		offlineListPrefs.SetInt("Tab", _index);
	}

    /// <summary>
    /// Reads the value SaveTab writes. Init(Response) casts it straight to Type.
    /// </summary>
    protected int LoadTab()
    {
        Preferences prefs = CD.player.personalSettings.GetPrefs();
        Preferences offlineListPrefs = prefs.GetNode("DialogOfflineList");
        return offlineListPrefs.GetInt("Tab", (int)Type.OnlineResults);
    }
}
