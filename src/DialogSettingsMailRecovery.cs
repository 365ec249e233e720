/*
 * Recovery variant of the mail dialog, with the same email prompt and local validation as
 * registration but recovery texts and the recovery URL. A reply with sent false reports that no
 * account exists and reopens the prompt; a positive one shows the recovery-code message.
 */
using UnityEngine;
using System.Text;

public class DialogSettingsMailRecovery : DialogSettingsMailRegister
{
	
	public override void ShowEnterEmailDialog()
	{
		var dialog = (DialogMessageBox)enterMailDialogPrefab.CreateInstance(gameObject);
		dialog.SetText(Locale.T("mail__recovery_request"));
		var textField = dialog.GetComponentInChildren<UITextField>();
		var spriteText = dialog.GetComponentInChildren<SpriteText>();
		dialog.eventName = "OnEnterEmailConfirm";
		dialog.eventNameCancel = "OnDialogCancel";

	}

	public override void OnEnterEmailConfirm(Control control)
	{
		var field = control.GetComponentInChildren<UITextField>();
		if (!IsValidEmail(field.Text))
		{
			var msg = DialogMessageBox.ShowMessage(gameObject, Locale.T("mail__invalid_mail_address"));
			msg.eventName = "ShowEnterEmailDialog";
			mail = field.Text;
			return;
		}
		
		mail = field.Text;
		
		
		ServerQuery.SuccessAction<Response> onOk = (response, async) => 
		{
			// The nested message is shifted -10 on local z so it sits apart from the open prompt.
			if (!response.sent)
			{
				var msg = DialogMessageBox.ShowMessage(gameObject, Locale.T ("mail__recover_no_account"));
				msg.transform.localPosition += new Vector3(0, 0, -10);
				msg.eventName = "ShowEnterEmailDialog";
			}
			else
			{	
				ShowEnterConfirmationCodeDialog("mail__recovery_code");
			}
		};
		
		// Round-tripping through UTF-8 bytes returns a well-formed string unchanged.
		var bytes = Encoding.UTF8.GetBytes(mail);
		mail = Encoding.UTF8.GetString(bytes);
		
		
		var requestData = MiniJSON.JsonEncode(new DialogSettingsMailRecovery.Request(mail));

		var url = ServerGameSettings.getEmailRecoveryUrl();
		StartCoroutine(CD.serverQuery.GetResponse<Response>(url, onOk, requestData, true));
	}

}
