using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The waiting screen over server requests: each request gets a ControlDialogAsync under CD that
/// its handler hides, or turns into an error message that stays until the player closes it.
/// </summary>
public class ControlDialogWaitingForServer
{
	static List<ControlDialogAsync> errorDialogs = new List<ControlDialogAsync>();

	public static HideWaitingHandler ShowWaitingScreen()
	{
		return new HideWaitingHandler(ControlDialogAsync.CreateDialog(CD.Get.gameObject));
	}

	public static bool HasError()
	{
		return errorDialogs.Exists(d => d != null);
	}

	public static bool IsActive()
	{
		return Object.FindObjectOfType(typeof(ControlDialogAsync)) != null;
	}

	/// <summary>
	/// A handler made without a dialog shows nothing while waiting, but still shows its errors.
	/// </summary>
	public class HideWaitingHandler
	{
		ControlDialogAsync dialog;

		public HideWaitingHandler(ControlDialogAsync dialog)
		{
			this.dialog = dialog;
		}

		public void Hide()
		{
			if (dialog != null)
				dialog.CloseDialog();
		}

		public void OnError(string message)
		{
			ShowError(message, () => { });
		}

		/// <summary>
		/// Closing the message logs in again.
		/// </summary>
		public void OnConnectionLost(string message)
		{
			ShowError(message, CD.Get.ToOnConnectionLost);
		}

		void ShowError(string message, System.Action onClosed)
		{
			ControlDialogAsync errorDialog = dialog;
			if (errorDialog == null)
				errorDialog = ControlDialogAsync.CreateDialog(CD.Get.gameObject, false);
			dialog = null;
			errorDialogs.Add(errorDialog);
			errorDialog.view.SetActiveRecursively(false);
			errorDialog.fail = () => { errorDialogs.Remove(errorDialog); onClosed(); };
			DialogMessageBox box = DialogMessageBox.ShowMessage(errorDialog.gameObject, errorDialog.GetErrorDescription(message));
			box.SetCaptionIcon(DialogMessageBox.CaptionIcon.Sword);
			// The box raises OnOperationFailed on the dialog, which runs fail and closes it.
			box.eventName = "OnOperationFailed";
		}
	}
}
