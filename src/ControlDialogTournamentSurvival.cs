/*
 * Runs the survival mode flow: it chooses the next rival from the saved win index, loads the
 * battle level, and records each result in the player's settings. It then goes on to the next
 * battle, a prize dialog, the next tournament or the outro. The stored win index for a tournament
 * level is the key shared state: -1 means no battle won yet, and the next rival is always that
 * index plus one. Child dialogs (tournament view, battle, prize, shops, outro) are kept in fields.
 * Each Close helper closes and nulls its dialog, so the show methods can call them without
 * checking first. A battle's end feeds OnBattleFinished. The prize dialog's closing feeds
 * OnDialogPrizeClosing, which either ends the run, loads the outro or moves to the next
 * tournament.
 */
using Model;
using Model.Statistic;
using System.Collections.Generic;
using UnityEngine;

public class ControlDialogTournamentSurvival : ControlDialog
{
    public ControlDialogTournamentSurvivalView tournamentViewPrefab;
    public ControlDialogPrizeSurvival prizePrefab;
	public ControlDialogShops shopsDialogPrefab;
	
    protected ControlDialogBattle battle;
    protected ControlDialogPrizeSurvival prizeDialog;
    protected ControlDialogTournamentSurvivalView tournamentView;
	protected ControlDialogShops shopsDialog;
	protected ControlDialog outroDialog;

    protected TournamentSurvival tournament;
    /// <summary>
    /// Zero-based index of the current rival in tournament.GetRivals(). It is also passed to the
    /// battle and used as the key for saved stars and wins.
    /// </summary>
    protected int battleIndex;
    protected Model.Knight rivalKnight;
	protected Achievement[] achievements;
	protected TournamentResultsSurvival tournamentResults;
	/// <summary>
	/// Results of the battles fought since the last OnRivalSelected. That method clears the list,
	/// so in practice it holds the current battle only.
	/// </summary>
	protected List<BattleResults> battleResults = new List<BattleResults>();
	
	public TutorialBase armorShopTutorial;

    public void Init(TournamentSurvival tournament)
	{
        this.tournament = tournament;
        ShowTournamentDialog();
    }

    protected void ShowTournamentDialog()
	{
        // Closes any earlier view first, so re-entering from shops or a finished tournament never
        // leaves two views open.
        CloseTournamentDialog();

        LoadDialogLevel("battle", delegate(ControlDialog d)
		{
			int rivalWin = CD.player.personalSettings.GetBattleWinSurvival(tournament.GetLevel());

            // A saved win index of -1 means no battle has been won at this level yet, so the rival
            // view is shown. Any other value resumes a run already in progress and goes straight
            // to the next battle.
            if (rivalWin + 1 != 0)
            {
				OnRivalSelected();
			}
            else
            {
				tournamentView = (ControlDialogTournamentSurvivalView)tournamentViewPrefab.CreateInstance(gameObject);
                tournamentView.Init(tournament);
            }
        }
        , true);
	}

    /// <summary>
    /// Reports at most once per calculated set, because the field is cleared afterwards.
    /// </summary>
    protected void ReportAchievements()
	{
        if (achievements != null)
		{
			Achievement.ReportAll();
            achievements = null;
		}
	}

    protected void CloseTournamentDialog()
	{
        if (tournamentView != null)
		{
            tournamentView.CloseDialog ();
            tournamentView = null;
        }
    }

    public void OnRivalSelected()
    {
		battleResults.Clear();

		// The next rival follows the last won index. A stored -1 gives rival 0, and a stored 2
		// gives rival 3.
		battleIndex = CD.player.personalSettings.GetBattleWinSurvival (tournament.GetLevel()) + 1;
		rivalKnight = tournament.GetRivals () [battleIndex];
		
		ShowBattleDialog ();
	}

	public void ShowShopsDialog(System.Action<ControlDialogShops> initProc)
	{
		// Swaps dialogs while the screen is faded out. initProc lets the caller set up the new
		// shops dialog.
		CameraFade.Instance.FadeOutIn(delegate {
			CloseTournamentDialog();
			CloseShopsDialog();
			shopsDialog = (ControlDialogShops)shopsDialogPrefab.CreateInstance (gameObject);
			initProc (shopsDialog);
		});
	}

	public void CloseShopsDialog()
	{
		if (shopsDialog)
		{
			shopsDialog.CloseDialog();
			shopsDialog = null;
		}
	}

	protected void ShowBattleDialog()
	{
		CameraFade.Instance.FadeOutIn(delegate {
			CloseTournamentDialog();
			LoadDialogLevel("survivalBattle", delegate(ControlDialog d) {
				// Expects the "survivalBattle" level's dialog to be a ControlDialogBattle.
				// WinBattle and ShowPrizeDialog also cast it to ControlDialogSurvivalBattle.
				battle = (ControlDialogBattle)d;
				Model.Knight knight = Model.Knight.GetKnight();
				string career = tournament.GetCareer();
				Background background = new Background(career, null);
				battle.Init(knight, rivalKnight, background, tournament.GetLevel(), battleIndex);
			}, true);
		});
	}

	protected void CloseBattleDialog()
	{
		if (battle != null)
		{
			battle.CloseDialog();
			battle = null;
		}
	}

    public void OnBattleFinished(Control dlg)
	{
		var results = battle.GetResults();
		battleResults.Add(results);
		 
		// Builds the results from every battle collected since the last rival selection.
		// Achievements and leaderboards are both calculated from these results.
		tournamentResults = new TournamentResultsSurvival (tournament, battleResults.ToArray(), battleIndex);
        achievements = Achievement.Calculate(tournamentResults);
		Leaderboards.Instance.OnBattleSurvivalFinished(tournamentResults);

		// Saves progress before the next dialog is chosen, so both branches see the updated win
		// index.
		SaveBattleResults();

		if (tournamentResults.IsTournamentComplete()) {
			ShowPrizeDialog ();
		} else {
			ShowNextBattle ();
		}
	}

	protected void SaveBattleResults()
	{
		var player = CD.player.personalSettings;

		// The player's knight is the left knight.
		if (tournamentResults.IsLeftKnightWin()) {
			WinBattle(player);
		} else {
			LoseBattle(player);
		}

		player.Save();
	}

	protected void LoseBattle(Player player)
	{
		// A loss ends the run: the tournament and win index go back to -1 and hit points are
		// restored to full.
		player.SetSurvivalLevel (tournament.GetLevel());
		player.SetTournamentSurvival(-1);
		player.SetBattleWinSurvival(tournament.GetLevel(), -1);
		player.SetHitPointPercent(1f);
		player.SurvivalEnd();
	}

	protected void WinBattle(Player player)
	{
		var lastBattle = tournamentResults.lastBattle;

		player.SetBattleStarsSurvival(tournament.GetLevel(), battleIndex, lastBattle.GetStars());
		player.SetBattleWinSurvival(tournament.GetLevel(), battleIndex);
		player.SetSurvivalLevel(tournament.GetLevel());

		// Hit points carry over between battles as a fraction of the maximum.
		float hitPointPerCent = ((ControlDialogSurvivalBattle)battle).GetPlayerHitPointsPerCent();

		int curTournament = tournamentResults.GetTournament().GetLevel();

		if (tournamentResults.IsTournamentComplete()) {
			// When the tournament is completed, the health bonus is added and capped at full. For
			// example, 0.7 plus 0.5 gives 1.0.
			hitPointPerCent = Mathf.Clamp01(hitPointPerCent + tournamentResults.GetHealth());
			player.SetTournamentSurvival(curTournament + 1);
		}

		player.SetHitPointPercent(hitPointPerCent);
	}

	public void ShowPrizeDialog()
	{
		// Passes the current hit-point fraction, read from the battle dialog, to the prize dialog.
		float hitPointsPerCent = ((ControlDialogSurvivalBattle)battle).GetPlayerHitPointsPerCent();
		
		prizeDialog = (ControlDialogPrizeSurvival)prizePrefab.CreateInstance (gameObject);
		prizeDialog.InitSurvival(tournamentResults, achievements, hitPointsPerCent);
	}

	public void OnDialogPrizeClosing()
	{
        // After a loss, a message shows the survival level that was reached. The box's event name
        // is set to OnMainMenu.
        if (!tournamentResults.IsLeftKnightWin())
        {
            DialogMessageBox messageBox = DialogMessageBox.ShowMessage(gameObject, string.Empty);
            messageBox.SetText(Locale.T("survival__end_message", CD.player.personalSettings.GetSurvivalLevel()));
            messageBox.eventName = "OnMainMenu";

            ClosePrizeDialog();
        }
        else
            if( tournamentResults.GetTournament().GetLevel() == TournamentSurvival.NumberOfTournaments)
            {
                ReportAchievements();
                CameraFade.Instance.FadeOutTime(1.5f, CloseDialogsLoadOutro);
        }
        else
        {
			var player = CD.player.personalSettings;
			// Resets the win index to -1 before advancing, so the finished level no longer records
			// a run in progress. Then the next tournament's level is saved as current.
			player.SetBattleWinSurvival(tournament.GetLevel(), -1);
			tournament = tournament.GetNext();
            player.SetTournamentSurvival(tournament.GetLevel());
            player.Save();

            ReportAchievements();
            CloseBattleDialog();
            ClosePrizeDialog();
            ShowTournamentDialog();
            RaiseEvent();
        }
	}

    private void ShowNextBattle()
    { 
        // A lost battle also goes through the prize dialog. OnDialogPrizeClosing then shows the
        // end message.
        if (!tournamentResults.IsLeftKnightWin())
        {
            ShowPrizeDialog();
            return;
        }

		// Closes the finished battle before OnRivalSelected loads the next one.
		CloseBattleDialog();
		ClosePrizeDialog();
		OnRivalSelected();
		RaiseEvent();
    }

    private void CloseDialogsLoadOutro()
    {
        CloseTournamentDialog();
        CloseBattleDialog();
        ClosePrizeDialog();

        LoadDialogLevel("outro",
            delegate(ControlDialog d)
            {
                outroDialog = d;
            }
        , true);
    }

    private void ClosePrizeDialog()
    {
        if (prizeDialog != null)
        {
            prizeDialog.CloseDialog();
            prizeDialog = null;
        }
    }

    public void OnMainMenu()
    {
        RaiseEvent(this, "OnMainMenu");
    }

    /// <summary>
    /// Closes the outro first, then raises OnReturn for the parent to handle.
    /// </summary>
    public void OnBack()
    {
        CloseOutroDialog();
        RaiseEvent(this, "OnReturn");
    }

    protected void CloseOutroDialog()
    {
        if (outroDialog != null)
        {
            outroDialog.CloseDialog();
            outroDialog = null;
        }
    }
	
	/// <summary>
	/// Called when coming back from the shops. It rebuilds the tournament view, or the battle when
	/// a run is in progress, behind a fade.
	/// </summary>
	public void OnReturn()
	{
        CameraFade.Instance.FadeOutIn(delegate {
			CloseShopsDialog();
			ShowTournamentDialog();
		});
    }

	protected void OnMagicShop()
	{
		UnityEngine.Debug.LogError ("DEPRECATED");
	}

	protected void OnArmorShop()
	{
		UnityEngine.Debug.LogError ("DEPRECATED");
	}

	protected void OnHealthShop()
	{
		UnityEngine.Debug.LogError ("DEPRECATED");
	}
}
