/*
 * Settings dialog whose only action replaces it with a nick-editing dialog that takes over its
 * parent and handler.
 */
using UnityEngine;
using Model;

public class DialogSettings : ControlDialog 
{	
	public DialogEditNick editNickPrefab;
	
	public void OnEditNick()
	{
		DialogEditNick dialog = MonoBeahaviourExtension.Instantiate<DialogEditNick>(editNickPrefab);
		dialog.transform.parent = this.transform.parent;
		dialog.handler = handler;
		CloseDialog();
		dialog.ShowEnterNickNameDialog(null);
	}
}
