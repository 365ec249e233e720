/*
 * Every ShowMessage overload ends in the prefab-path one: it loads the prefab from Resources,
 * creates an instance for the handler, passes its transform to Utils.CompressZ and sets the text.
 * The other Show helpers only pick a prefab. OK and cancel forward to ControlDialog's handlers
 * with this box.
 */
using UnityEngine;

/// <summary>
/// Message box made from a prefab under Gui/Dialogs. OK raises eventName and cancel raises
/// eventNameCancel on the handler; either then closes the box.
/// </summary>
public class DialogMessageBox : ControlDialog
{
	public enum CaptionIcon
	{
		Sword
	}

	public ISpriteLabel label;
	public ISpriteLabel caption;
	public GameObject[] captionIcons;

	public static DialogMessageBox ShowMessage(string text)
	{
		return ShowMessage(null, text);
	}

	public static DialogMessageBox ShowMessage(GameObject handler, string text)
	{
		return ShowMessage("Gui/Dialogs/DialogMessageBox", handler, text);
	}

	public static DialogMessageBox ShowMessage(string prefabPath, GameObject handler, string text)
	{
		var prefab = (GameObject)Resources.Load(prefabPath);
		DialogMessageBox dialog = (DialogMessageBox)prefab.GetComponent<DialogMessageBox>().CreateInstance(handler);
		Utils.CompressZ(dialog.transform);
		dialog.SetText(text);
		return dialog;
	}

	public static DialogMessageBox ShowConfirmation(GameObject handler, string text)
	{
		return ShowMessage("Gui/Dialogs/DialogConfirmation", handler, text);
	}

	public static DialogMessageBox ShowShare(GameObject handler, string text)
	{
		return ShowMessage("Gui/Dialogs/DialogShare", handler, text);
	}

	public static DialogMessageBox ShowRewardMessage(GameObject handler, string text, Model.Price price, string caption)
	{
		DialogMessageBox dialog = ShowMessage("Gui/Dialogs/DialogReward", handler, text);
		dialog.caption.Text = caption;
		// The reward prefab needs a Price among its children and a caption label; caption text and
		// price are set after the message text.
		dialog.GetComponentInChildren<Price>().SetPrice(price);
		return dialog;
	}

	public void SetText(string text)
	{
		label.Text = text;
	}

	public void SetCaptionIcon(CaptionIcon icon)
	{
		// Icons are matched by position: captionIcons[0] shows for Sword (0), and every other icon
		// hides.
		for (int i = 0; i < captionIcons.Length; i++)
			captionIcons[i].SetActive(i == (int)icon);
	}

	public virtual void OnDialogOk()
	{
		// Subclasses override this method to act before or after the base call, and still reach
		// the ControlDialog handler through it.
		OnDialogOk(this);
	}

	public virtual void OnDialogCancel()
	{
		OnDialogCancel(this);
	}
}
