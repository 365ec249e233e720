/*
 * Rematch dialog that forwards the rematch button press as an "OnRematch" event. It listens to the
 * match's rematch state, and when the opponent leaves or declines it hides the rematch button and
 * shows a localized message. Init subscribes those handlers and OnDialogClose removes them, so
 * Init must run before close.
 */
using UnityEngine;

public class ControlDialogRematch : ControlDialog
{
	public	GameObject					rematchButton;
	public	SpriteLabel					rematchLabel;	
	
	public void Init ()
	{
        Match.Instance.RematchState.OnOpponentLeavesGame += OnOpponentLeavesGame;
        Match.Instance.RematchState.OnDeclined			+= OnRematchDeclined;

        // With PVP stamina expired, no rematch is offered.
        if (CD.player.staminaPvp.isExpired())
            rematchButton.SetActiveRecursively(false);
	}

	protected override void OnDialogClose()
    {
        Match.Instance.RematchState.OnOpponentLeavesGame -= OnOpponentLeavesGame;
        Match.Instance.RematchState.OnDeclined          -= OnRematchDeclined;

        base.OnDialogClose();
    }
	
	protected void OnDialogRematchClosing()
	{
		RaiseEvent();
	}
	
	protected void OnRematch()
	{
		RaiseEvent(this, "OnRematch");
	}

    protected void OnOpponentLeavesGame()
    {
        Debug.Log("[OnOpponentLeavesGame]");
        rematchButton.SetActiveRecursively(false);

        // In a synchronous battle the label names the opponent who left. Otherwise the label is
        // cleared and hidden.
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

    protected void OnRematchDeclined()
    {
        Debug.Log("[OnRematchDeclined]");

        rematchLabel.Text = Locale.T("server__challange_declined", Match.Instance.enemyKnight.displayName);
        rematchButton.SetActiveRecursively(false);
    }
}
