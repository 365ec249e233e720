/*
 * Shows the prize dialog after a server PVP match. It adds the new rating with a signed delta and
 * an up or down arrow, a prize grid sized by whether crystals were won, and a rematch panel. Init
 * subscribes to two rematch-state events, OnOpponentLeavesGame and OnDeclined, and OnDialogClose
 * unsubscribes them. Both handlers hide the rematch button and put a localized message in
 * rematchLabel.
 */
using UnityEngine;

public class ControlDialogPrizeServerGame : ControlDialogPrize
{
    public SpriteLabel				rating;
    public SpriteLabel              delta;

    public UIButtonCustom               up;
    public UIButtonCustom               down;
	public	GameObject					rematchMover;
	public	GameObject					rematchButton;
	public	SpriteLabel					rematchLabel;

    public LayoutGrid               prizeField;

    public GameObject               shareButton;

    private Model.TournamentResultsServerGame currentResult;

    /// <summary>
    /// Duration in seconds of the rematch panel's rotate-in. It starts after a 0.5 second delay.
    /// </summary>
    private float					appearTimeRematchMover = 1.0f;

    public void Init(Model.TournamentResultsServerGame results, Model.Statistic.Achievement[] achievements, bool isUseAbilities)
    {
        base.Init(results, achievements);
       
        this.currentResult = results;

        Match.Instance.RematchState.OnOpponentLeavesGame += OnOpponentLeavesGame;
        Match.Instance.RematchState.OnDeclined          += OnRematchDeclined;

        // The two labels read as one, for example a rating of 1200 with delta 15 shows "1200(" and
        // "+15)". A delta of -8 shows "-8)", and a delta of 0 shows "+0)" with the up arrow.
        rating.Text = results.GetRating() + "(";
        delta.Text = (results.GetRatingDelta() < 0 ? string.Empty : "+") + results.GetRatingDelta() + ")";
        
        up.gameObject.active = results.GetRatingDelta() >= 0;
        down.gameObject.active = results.GetRatingDelta() < 0;

        // Two prize columns, dropping to one when no crystals were won.
        prizeField.columnCount = 2;

        if (prize.price.crystals == 0)
            prizeField.columnCount--;
        
        prizeField.Refresh();

	    // The rematch panel animates in only for synchronous battles.
	    if (Match.Instance.isSyncBattle)
        {
            iTween.RotateTo(
                rematchMover, 
                iTween.Hash(
                "rotation", new Vector3(0,0,0), 
                "time", appearTimeRematchMover, 
                "delay", 0.5f));
        }
        CD.player.personalSettings.SetFirstPvpWin();


        // The rating is hidden when there is a brag result or the rating is zero.
        if (results.GetBrag() != null || results.GetRating() == 0)
        {
            rating.gameObject.SetActiveRecursively(false);
                
        }
        if(shareButton != null)
        {
            shareButton.SetActiveRecursively(false);
        }
    }

    private void CheckTutorial ()
    {
    }

    /// <summary>
    /// Refreshes the prize grid again once the base dialog has started.
    /// </summary>
    public override void Start()
    {
        base.Start();
        
        prizeField.Refresh();
    }

    protected void OnRematch()
    {
        RaiseEvent(this, "OnRematch");
    }

    protected void OnOpponentLeavesGame()
    {
        Debug.Log("[OnOpponentLeavesGame]");
        HideRematchWindow();

		// In a synchronous battle the label names the departed opponent. Otherwise the label is
		// blanked and hidden.
		if (Match.Instance.isSyncBattle)
		{
			rematchLabel.Text = Locale.T("opponent_has_left_the_game", Match.Instance.enemyKnight.displayName);
		}
		else
		{
			Debug.LogWarning("need_think_what_write_here");
			rematchLabel.Text = string.Empty;
            rematchLabel.gameObject.SetActiveRecursively(false);
		}
    }


    /// <summary>
    /// Removes the handlers Init added, so the rematch state stops calling into a closed dialog.
    /// </summary>
    protected override void OnDialogClose()
    {
        Match.Instance.RematchState.OnOpponentLeavesGame -= OnOpponentLeavesGame;
        Match.Instance.RematchState.OnDeclined          -= OnRematchDeclined;

        base.OnDialogClose();
    }

    protected void OnRematchDeclined()
    {
        Debug.Log("[OnRematchDeclined]");

        rematchLabel.Text = Locale.T("server__challange_declined", Match.Instance.enemyKnight.displayName);

        HideRematchWindow();
   }

    private void OnShare()
    {
        Debug.Log("OnShare");
        // The confirm button raises "DoShare" on this object. The cancel event name is cleared so
        // cancelling does nothing.
        DialogMessageBox box = DialogMessageBox.ShowShare(gameObject, Locale.T("post_to_time_line_friend"));
        box.eventName = "DoShare";
        box.eventNameCancel = string.Empty;
    }

    private void DoShare()
    {
	    Debug.LogError("DEPRECATED!!!");
        shareButton.SetActiveRecursively(false);
    }

    private void HideRematchWindow ()
      {
          rematchButton.SetActiveRecursively(false);
    }
}
