/*
 * Opens a message box whose OnMessageSend event comes back here, and remembers which friend it is
 * for. OnMessageSend reads the box's text field and stops when it is empty.
 */
using UnityEngine;
using System;

public class ControlDialogFriendMessage : ControlDialog
{
    public DialogMessageBox textBoxDialogPrefab;
	public AudioClip bragAudioMan;
	public AudioClip bragAudioMan1;
	public AudioClip bragAudioGirl;
	public AudioClip bragAudioGirl1;
	/// <summary>
	/// Set by ShowMessageDialog to the friend the box was opened for.
	/// </summary>
	private FriendInfo info;
	
	public void ShowMessageDialog(FriendInfo _info)
	{
		var dialog = (DialogMessageBox) textBoxDialogPrefab.CreateInstance(gameObject);
		dialog.eventName = "OnMessageSend";
		info = _info;
	}
	
	void OnMessageSend(Control control)
	{
		UITextField textField = control.GetComponentInChildren<UITextField>();
		
		if (String.IsNullOrEmpty(textField.Text))
			return;

		string message = textField.Text;

		Debug.LogError("TODO add brag if need");
	}
	
}
