/*
 * Message box with an editable field: OK passes the typed text out through data, and Cancel passes
 * an empty string.
 */
using UnityEngine;

public class DialogTextEdit : DialogMessageBox 
{
	public UITextField editText;

	public void SetEditText(string text)
	{
		editText.Text = text;
	}

	public void SetMaxTextLength(int length)
	{
		editText.maxLength = length;
	}
	
	public override void OnDialogOk()
	{
		data = editText.Text;
		OnDialogOk(this);
	}
	
	public override void OnDialogCancel()
	{
		data = string.Empty;
		OnDialogCancel(this);
	}
}
