/*
 * Email registration dialog. TryShowEnterEmailDialog opens a prompt box whose confirm event is
 * named OnEnterEmailConfirm. That method checks the address locally, posts it as JSON to the
 * registration URL, and on a positive reply shows a message whose buttons close the dialog. An
 * address rejected locally or by the server shows a message whose event reopens the prompt.
 */
using UnityEngine;
using System.Text;
using System.Text.RegularExpressions;
using System;

public class DialogSettingsMailRegister : ControlDialog
{
	/// <summary>
	/// Server reply; only sent is read, deciding between the error and success messages.
	/// </summary>
	public class Response 
	{
		public string message;
		public bool sent;
	}
	
	public class Request
	{
		public string mail = string.Empty;
		public Request(string mail)
		{
			this.mail = mail;
		}
	}
	
	
	public DialogMessageBox enterMailDialogPrefab;
	public string mail;

	public void TryShowEnterEmailDialog()
	{
		ShowEnterEmailDialog();
	}

	#region register / recovery
	
	public virtual void ShowEnterEmailDialog()
	{
		var dialog = (DialogMessageBox)enterMailDialogPrefab.CreateInstance(gameObject);
		dialog.SetText(Locale.T("mail__enter_mail"));
		var textField = dialog.GetComponentInChildren<UITextField>();
		var spriteText = dialog.GetComponentInChildren<SpriteText>();
		dialog.eventName = "OnEnterEmailConfirm";
		dialog.eventNameCancel = "OnDialogCancel";
	}
	
	public virtual void OnEnterEmailConfirm(Control control)
	{	
		var field = control.GetComponentInChildren<UITextField>();
		if (!IsValidEmail(field.Text))
		{
			var msg = DialogMessageBox.ShowMessage(gameObject, Locale.T ("mail__invalid_mail_address"));
			msg.eventName = "ShowEnterEmailDialog";
			mail = field.Text;
			return;
		}
		
		mail = field.Text;
		
		
		ServerQuery.SuccessAction<Response> onOk = (response, async) => 
		{
			if (!response.sent)
			{
				var msg = DialogMessageBox.ShowMessage(gameObject, Locale.T ("mail__invalid_mail_address"));
				msg.transform.localPosition += new Vector3(0, 0, -10);
				msg.eventName = "ShowEnterEmailDialog";
			}
			else
			{	
			    ShowEnterConfirmationCodeDialog("mail__confirmation_mail_sent");
			}
		};
		
		var bytes = Encoding.UTF8.GetBytes(mail);
		mail = Encoding.UTF8.GetString(bytes);
	
		
		var requestData = MiniJSON.JsonEncode(new Request(mail));
			
		var url = ServerGameSettings.getEmailRegistrationUrl();
		StartCoroutine(CD.serverQuery.GetResponse<Response>(url, onOk, requestData, true));
	}

	public void ShowEnterConfirmationCodeDialog(string locale)
	{
	    // Both buttons fire CloseDialog, so dismissing the message either way ends the flow.
	    var msg = DialogMessageBox.ShowMessage(Locale.T(locale));
	    msg.eventName = "CloseDialog";
	    msg.eventNameCancel = "CloseDialog";
	    return;
	}


	#endregion

	#region validation functions
	
	/// <summary>
	/// Every character must be a Latin letter, digit or one of -_=+*!; an empty string passes. E.g.
	/// "ab_1" passes, "a b" fails on the space.
	/// </summary>
	protected bool isAssciiOrNumber(string name) 
	{
		foreach (char c in name) 
		{
			if (!isAssciiOrNumber(c))
				return false;
		}
		return true;
	}
	
	protected bool isAssciiOrNumber(char c) 
	{
		if ((c >= 'A' && c <= 'Z')) return true;
		if ((c >= 'a' && c <= 'z')) return true;
		if ((c >= '0' && c <= '9')) return true;
		if ("-_=+*!".Contains(c.ToString())) return true;
		return false;
	}
	
	protected bool IsValidEmail(string strIn) 
	{
		return Regex.IsMatch(strIn, @"^(?("")("".+?""@)|(([0-9a-zA-Z]((\.(?!\.))|[-!#\$%&'\*\+/=\?\^`\{\}\|~\w])*)(?<=[0-9a-zA-Z])@))(?(\[)(\[(\d{1,3}\.){3}\d{1,3}\])|(([0-9a-zA-Z][-\w]*[0-9a-zA-Z]\.)+[a-zA-Z]{2,6}))$");
	}

	#endregion
	
	#region closing dialog
	public override void CloseDialog()
	{
		base.CloseDialog();
	}
		
	#endregion
}
