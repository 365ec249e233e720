/*
 * Shows the tournament leaderboard and caches it on disk. UpdateStatistics(long) first draws the
 * last saved JSON for the current slot, then requests fresh data. When the request succeeds it
 * saves and redraws, sets the fight flag from isOffered, and asks serverGame to show prizes.
 * Drawing clears the scroll list and adds rows in this order: the top rows numbered from 1, the
 * reversed upper rows ending just above the player, the player's own row in yellow, then the rows
 * below numbered from position + 1. Subclasses can override GetCachedDescFileName to keep a
 * separate cache file.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Linq;
using System.IO;


public class ControlServerStatistics : Control {

  public ControlStatisticsLine linePrefab;
  public GameObject emptyLine;

  public GameObject syncFightButton;
  public GameObject nonSyncFightButton;

  public UIScrollList scroll;

  protected long tournamentId;
  private bool loading;
  private bool canFight = false;

  public override void Awake() {
    base.Awake();
    // The non-sync fight button starts hidden.
    nonSyncFightButton.SetActiveRecursively(false);
  }

  public void Init(long tournamentId) {
    this.tournamentId = tournamentId;
    // Fighting stays disallowed until a server response reports isOffered.
    EnableFightButtons(false);
  }

  public void UpdateStatistics(long tournamentId) {
    this.tournamentId = tournamentId;
    LoadCachedStatistics();
    LoadWebStatistics();
  }

  private string GetCacheFolder() {
    return Application.temporaryCachePath;
  }

  private string GetCacheFile() {
    Model.PlayerProfile player = CD.player;
    // The slot number fills the {0} in the file name; with the default name, slot 2 gives
    // "stats2.json" under the temporary cache path.
    return Path.Combine(GetCacheFolder(), string.Format(GetCachedDescFileName(), Model.CommonSettings.Get.GetSlot()));
  }

  private void LoadCachedStatistics() {
    string SavePath = GetCacheFile();
    if (!File.Exists(SavePath)) {
      return;
    }
    using (StreamReader sr = new StreamReader(SavePath)) {
      // A file that does not decode to a JSON object gives null, and the list is then just
      // cleared.
      Hashtable statistics = MiniJSON.JsonDecode(sr.ReadToEnd()) as Hashtable;
      UpdateStatistics(statistics);
    }
  }
  
  private void LoadWebStatistics() {
    // Stays true from the request until a successful response arrives.
    loading = true;
    ServerQuery.SuccessAction<ControlServerStatistics.Response> successAction = delegate(ControlServerStatistics.Response response, ControlDialogAsync asyncDialog) {
      SaveStatistics(response.statistics);
      UpdateStatistics(response.statistics);
      EnableFightButtons(response.isOffered);
      loading = false;
      CD.serverGame.ShowPrizes();
    };
    string url = ServerGameSettings.getTournamentStatisticsUrl(tournamentId);
    StartCoroutine(CD.serverQuery.GetResponse(url, successAction));
  }

  public virtual string GetCachedDescFileName() {
    return "stats{0}.json";
  }

  private void SaveStatistics(Hashtable statistics) {
    string SavePath = GetCacheFile();
    Log.Message("[ControlServerStatistics] SaveStatistics to: " + SavePath);

    // CreateText overwrites any earlier cache for this slot with the latest response.
    using (StreamWriter outfile = File.CreateText(SavePath)) {
      outfile.Write(MiniJSON.JsonEncode(statistics));  
    }
  }

  public void EnableFightButtons(bool show) {
    canFight = show;
  }

  public void HideAssaultButton() {
    // Moves the sync button into the place of the non-sync button before hiding the non-sync one.
    syncFightButton.transform.position = nonSyncFightButton.transform.position;
    nonSyncFightButton.SetActiveRecursively(false);
  }

  public void HideFightButton() {
    syncFightButton.SetActiveRecursively(false);
  }

  public bool CanFight() {
    return canFight;
  }

  private void ClearStatistics() {
    scroll.ClearList(true);
  }

  public class Response {
    public Model.PlayerProfile playerProfile;
    public Hashtable statistics;
    public bool isOffered;
  }

  ControlStatisticsLine playerLine;

  void UpdateStatistics(Hashtable statistics) {
    ClearStatistics();
    if (statistics == null) {
      return;
    }

    ArrayList top = (ArrayList) statistics["top"];
    ArrayList up = (ArrayList) statistics["upper"];
    ArrayList down = (ArrayList) statistics["below"];
    // MiniJSON returns numbers as double, so each numeric field is unboxed as double before
    // narrowing to int.
    int rating = (int) (double) statistics["rating"];
    int level = (int) (double) statistics["level"];
    int pos = (int) (double) statistics["position"];
    string rank = (string) statistics["rank"];
    string country = (string) statistics["country"];
    string career = (string) statistics["career"];

    // For position 50 with three upper rows, the reversed rows are numbered 47, 48 and 49.
    up.Reverse();
    AddLines(top, 1);
    AddLines(up, pos - up.Count);

    // A position of 0 adds no player row, and playerLine keeps its earlier value.
    if (pos != 0) {
    playerLine =  AddLine(pos, linePrefab, CD.player.name,  level, rating, country, career, rank, true);
      playerLine.klass.renderer.material.color = Color.yellow;
    }

    AddLines(down, pos + 1);
  }

  void OnNickUpdated() {
    Debug.Log("OnNickUpdated");
    // Keeps the first space-separated word of the row's current name and appends the player's
    // current name.
    playerLine.SetName(playerLine.name.Text.Split(' ')[0] + " " + CD.player.name);
  }

  void AddEmptyLine() {
    GameObject line = (GameObject)Instantiate(emptyLine);
    line.gameObject.name = transform.GetChildCount().ToString();
    Utils.SetParent(line.transform, transform);
  }

  void AddLines(ArrayList rows, int pos) {
    int lnum = pos;
    // Each row is a Hashtable with name, level, rating, country, career and rank, numbered one
    // after another from pos.
    foreach (Hashtable row in rows) {
      ControlStatisticsLine line = 
          AddLine(lnum,
                  linePrefab,
                  (string) row["name"],
                  (int) (double) row["level"],
                  (int) (double) row["rating"],
                  (string) row["country"],
                  (string) row["career"], (string) row["rank"]);
      lnum++;
    }
  }

  ControlStatisticsLine AddLine(int pos,
                                ControlStatisticsLine prefab,
                                string name, int level, int rating, string country, string klass, string rank, bool isPlayer = false) {
    ControlStatisticsLine line = (ControlStatisticsLine)Instantiate(prefab);
    line.gameObject.name = transform.GetChildCount().ToString();
    scroll.AddItem(line.gameObject);
    // Rows built here are always passed isCampaign false, so they keep the PvP icon.
    line.Init(pos, name, level, rating, country, klass, rank, false, isPlayer);
    return line;
  }
}
