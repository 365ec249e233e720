/*
 * Runs the survival tournament screen. Start marks survival as launched the first time and
 * remembers that it did, then opens the tournament whose id is stored in the player's settings.
 * ShowTournamentDialog either shows the buy-full-version dialog or, inside a camera fade, replaces
 * the tournament child dialog with a freshly loaded and initialized one. ShowShopsDialog swaps a
 * single shops dialog the same way, and back or return raise OnMainMenu.
 */
using UnityEngine;
using System;

/// <summary>
/// A dialog for the tournament surviver.
/// </summary>
public class ControlDialogSurvival : ControlDialog
{
	public ControlDialogTournamentSurvival tournamentSurvivalDialogPrefab;
	public ControlDialogShops shopsDialogPrefab;
	
	protected ControlDialogTournamentSurvival tournamentDialog = null;
	protected ControlDialogShops shopsDialog = null;
	protected bool needsShowConfirmation = false;

	public ControlDialogSurvival() 
	{}

	public override void Start ()
	{
		base.Start();
		// needsShowConfirmation becomes true only on the start that first records the launch, so
		// the description popup appears once for the player's settings.
		if (!CD.player.personalSettings.IsSurvivalLaunched())
		{
			CD.player.personalSettings.SurvivalLaunch();
			needsShowConfirmation = true;
		}
		
		int tournamentId = CD.player.personalSettings.GetTournamentSurvival();
		ShowTournamentDialog(Model.TournamentSurvival.GetTournamentSurvival(tournamentId));
	}

	protected void ShowDescription()
	{
		if (needsShowConfirmation)
		{
			DialogMessageBox dialog = DialogMessageBox.ShowMessage("Gui/Dialogs/DialogDiscription", gameObject, string.Empty);
			dialog.SetText(Locale.T("survival__description"));
			dialog.eventName = string.Empty;
		}
	}

	protected void ShowTournamentDialog(Model.TournamentSurvival tournament)
	{
		// Example: if GetMaxTournament returns 3, level 2 opens, while level 3 and above show the
		// purchase dialog.
		if (License.GetMaxTournament() <= tournament.GetLevel())
		{
			License.ShowBuyFullVersionDialog(gameObject);
		}
		else
		{
			CameraFade.Instance.FadeOutIn(() =>
			{
				CloseTournamentDialog();
				LoadDialogLevel("tournamentSurvival", (ControlDialog d) =>
					{
						tournamentDialog = (ControlDialogTournamentSurvival)d;
						tournamentDialog.Init(tournament);
						// The description is shown only after the level has loaded and Init has
						// run.
						ShowDescription();
					}, true);
			});
		}
	}

	protected void CloseTournamentDialog()
	{
		if (tournamentDialog)
		{
			tournamentDialog.CloseDialog();
			tournamentDialog = null;
		}
	}

	public void ShowShopsDialog(Action<ControlDialogShops> initProc)
	{
		CameraFade.Instance.FadeOutIn(() => {
			CloseShopsDialog();
			shopsDialog = (ControlDialogShops)(shopsDialogPrefab.CreateInstance(gameObject));
			initProc(shopsDialog);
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
			
	protected void OnMainMenu ()
	{
		RaiseEvent (this, "OnMainMenu");
	}

	protected void OnReturn ()
	{
		OnMainMenu();
	}
	
	protected void OnBack ()
	{
		RaiseEvent (this, "OnMainMenu");
	}

	protected void OnMagicShop ()
	{
		Debug.LogError ("DEPRECATED");
	}

	protected void OnArmorShop ()
	{
		Debug.LogError ("DEPRECATED");
	}

	protected void OnGoldShop ()
	{
		Debug.LogError ("DEPRECATED");
	}
	
	protected void OnHealthShop ()
	{
		Debug.LogError ("DEPRECATED");
	}
}
