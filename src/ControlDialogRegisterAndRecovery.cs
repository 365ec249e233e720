/*
 * Opens the mail recovery or registration sub-dialog as a child of this dialog, sets this object
 * as its handler, and starts its email prompt.
 */
using UnityEngine;
using Newtonsoft.Json;

public class ControlDialogRegisterAndRecovery : ControlDialog
{
	public DialogSettingsMailRecovery mailRecoveryPrefab;
	public DialogSettingsMailRegister mailRegisterPrefab;
	void OnRecovery()
	{		
		var dialog = (DialogSettingsMailRecovery)Instantiate(mailRecoveryPrefab);
		Utils.SetParent(dialog.transform, transform);
		dialog.handler = gameObject;
		dialog.TryShowEnterEmailDialog();
	}
	
	void OnRegister()
	{		
		var dialog = (DialogSettingsMailRegister)Instantiate(mailRegisterPrefab);	
		Utils.SetParent(dialog.transform, transform);
		dialog.handler = gameObject;
		dialog.TryShowEnterEmailDialog();	
	}
	
}
