/// <summary>
/// Multiplayer entry dialog: once started, it fades the camera and swaps in a freshly loaded PvP
/// tournament dialog, and each of its exit actions raises OnMainMenu.
/// </summary>
public class ControlDialogMultiplayer : ControlDialog
{
	protected ControlDialogTournamentPVP tournamentDialog;
	protected ControlDialogShops shopsDialog;
	public ControlDialogMultiplayer() : base()
	{
	}
	public override void Start()
	{
		base.Start();
		this.ShowTournamentDialog();
	}
	protected void ShowTournamentDialog()
	{
		// The old tournament dialog is closed inside the fade callback, so the swap happens while
		// the screen is faded out.
		CameraFade.Instance.FadeOutIn(delegate {
			this.CloseTournamentDialog();
			LoadDialogLevel("tournamentPVP", delegate (ControlDialog d) {
				this.tournamentDialog = (ControlDialogTournamentPVP)d;
				this.tournamentDialog.Init();
			}, true);
		});
	}
	protected void CloseTournamentDialog()
	{
		if (this.tournamentDialog) {
			this.tournamentDialog.CloseDialog();
			this.tournamentDialog = null;
		}
	}
	protected void OnMainMenu()
	{
		RaiseEvent(this, "OnMainMenu");
	}
	protected void OnReturn()
	{
		this.OnMainMenu();
	}
	protected void OnBack()
	{
		RaiseEvent(this, "OnMainMenu");
	}
}
