/*
 * Ranking dialog with two tabs, campaign and trophies, each filling a scroll list from its own
 * player list. Start creates empty lists and selects the campaign tab. The tab handlers switch
 * type and rebuild the table, which saves the chosen tab and highlights the matching button.
 * RefreshRatingData and AddCell only log errors, so the lists stay empty and no rows are built.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ControlDialogRanking : ControlDialog {
    public UIScrollList scroll;
    public SpriteText title;
    public UIButtonCustom weaklyButton;
    public UIButtonCustom globalButton;
    public ControlStatisticsLine cellPrefab;

    private ControlDialogRanking.Type type;

    private Leaderboard leaderboard = new Leaderboard();
    /// <summary>
    /// Set by OnDialogClose; RefreshTable checks it between rows so a closed dialog stops adding
    /// cells.
    /// </summary>
    private bool isClosed = false;


    public class PlayerInfo {
        public string name;
        public long memberNo;
        public int level;
        public int position;
        public int rating;
        public string country;
        public string career;
        public string rank;
        public string color;
    }


    private class Leaderboard {
        public List<PlayerInfo> campaign;
        public List<PlayerInfo> trophies;
    }

    private class Response {
        public Model.PlayerProfile playerProfile;
        public Leaderboard leaderboard;
    }

    private enum Type {
        Campaign,
        Trophies
    }


    public override void Start() {
        base.Start();

        leaderboard.campaign = new List<PlayerInfo>();
        leaderboard.trophies = new List<PlayerInfo>();
        type = Type.Campaign;

        RefreshRatingData();
    }


    private void OnCampaignRating() {
        type = Type.Campaign;
        RefreshTable();
    }

    private void OnTrophiesRating() {
        type = Type.Trophies;
        RefreshTable();
    }

    private void RefreshTable() {
        Clear();

        switch(type) {
        case Type.Campaign:
            title.Text = Locale.T("campaing_scrores_caption");
            foreach(var p in leaderboard.campaign) {
                // Returning here also skips saving the tab and updating the buttons.
                if (isClosed)
                {
                    return;
                }
                AddCell(p);
            }    
            break;

        case Type.Trophies:
            title.Text = Locale.T("pvp_scrores_caption");
            foreach(var p in leaderboard.trophies)
                {
                    if (isClosed)
                    {
                        return;
                    }
                AddCell(p);
                }
            break;
        }

        // Stored as the enum's integer: "0" for campaign, "1" for trophies.
        SaveSetting("tab", ((int)type).ToString());

        // Only one button shows ACTIVE: weaklyButton for trophies, globalButton for campaign; the
        // same state is also made each button's default.
        weaklyButton.SetControlState(type == ControlDialogRanking.Type.Trophies ? UIButton.CONTROL_STATE.ACTIVE : UIButton.CONTROL_STATE.NORMAL);
        weaklyButton.defaultControlState = type == ControlDialogRanking.Type.Trophies ? UIButton.CONTROL_STATE.ACTIVE : UIButton.CONTROL_STATE.NORMAL;
        globalButton.SetControlState(type == Type.Campaign ? UIButton.CONTROL_STATE.ACTIVE : UIButton.CONTROL_STATE.NORMAL);
        globalButton.defaultControlState = type == Type.Campaign ? UIButton.CONTROL_STATE.ACTIVE : UIButton.CONTROL_STATE.NORMAL;
    }

    private void RefreshRatingData() {
        Debug.LogError("Deprecated");
    }


    private void OnBack() {
        CloseDialog();
    }

    private void Clear() {
        scroll.ClearList(true);
    }
        
    protected override void OnDialogClose()
    {
        base.OnDialogClose ();
        isClosed = true;
    }

    private void AddCell(PlayerInfo playerInfo) {
        Debug.LogError("DEPRECATED");
    }
}
