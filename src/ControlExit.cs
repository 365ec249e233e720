using UnityEngine;

public class ControlExit : MonoBehaviour
{	

	private ControlDialog exitConfirmation = null;
	
	private void OnExit()
	{
		// While a confirmation is open, repeated exit requests do nothing; exitConfirmation is never reset
		// here.
		if (exitConfirmation != null)
			return;

		var ctrl = DialogMessageBox.ShowConfirmation(null, Locale.T("main_menu__on_quit_confirm")) as ControlDialog;
		ctrl.handler = gameObject;
		ctrl.transform.parent = transform;
		ctrl.eventName = "OnExitConfirm";
		ctrl.eventNameCancel = "OnExitCancel";

		exitConfirmation = ctrl;
	}

	private void OnExitConfirm()
	{
    	// The 0.1 second delay lets the confirmation close before the game restarts.
    	Invoke("OnQuit",0.1f);
	}

	private void OnQuit()
	{
		CD.RestartGame("quit");
	}

	private void OnExitCancel()
	{
	}
}
