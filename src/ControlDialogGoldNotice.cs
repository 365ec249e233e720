/*
 * Shows a notice dialog with the player's current and maximum gold, with optional shop buttons.
 * ShowMessage builds the dialog from a prefab and fills it. The armor, magic and amulets handlers
 * each open the profile screen, forward the matching shop message to the profile view if one
 * exists, raise the dialog event and close. The OK handler raises the cancel event instead.
 */
using UnityEngine;

public class ControlDialogGoldNotice : ControlDialog 
{		
	public SpriteLabel message;
	public GameObject shopsButtons;
	public GameObject shadow;
	
	public static ControlDialogGoldNotice ShowMessage(GameObject handler, bool showShopsButtons = false)
	{
		var prefab = (GameObject)Resources.Load("Gui/Dialogs/DialogGoldNotice");
		ControlDialogGoldNotice dialog = (ControlDialogGoldNotice)prefab.GetComponent<ControlDialogGoldNotice>().CreateInstance(handler);
		
		// The localized text receives gold first and maxGold second as its format arguments.
		dialog.SetMessage();		
		dialog.ShowShopsButtons(showShopsButtons);
		
		return dialog;
	}
	
	void SetMessage()
	{
		var player = CD.player;
 		message.Text = Locale.T("max_gold_notice", player.gold, player.maxGold);		
	}
	
	void ShowShopsButtons(bool show)
	{
		shopsButtons.SetActiveRecursively(show);
		// The shadow is shown and hidden together with the shop buttons.
		shadow.SetActive(show);
	}
	
	void OnArmorShop()
	{	
		CD.OnProfile();
		var profileView = FindObjectOfType(typeof(ControlDialogProfileView)) as ControlDialogProfileView;
		if(profileView != null) {
			profileView.SendMessage("OnArmorShop");
		}
		
		RaiseEvent();
		
		CloseDialog();
	}
	
	void OnMagicShop()
	{		
		CD.OnProfile();
		var profileView = FindObjectOfType(typeof(ControlDialogProfileView)) as ControlDialogProfileView;
		if(profileView != null) {
			profileView.SendMessage("OnMagicShop");
		}
		
		RaiseEvent();
		
		CloseDialog();
	}
	
	public void OnDialogOk()
	{	
		RaiseEvent(this, eventNameCancel);

		CloseDialog();
	}	

	void OnAmuletsShop()
	{
		CD.OnProfile();
		var profileView = FindObjectOfType(typeof(ControlDialogProfileView)) as ControlDialogProfileView;
		if(profileView != null) {
			profileView.SendMessage("OnAmuletsShop");
		}
		
		RaiseEvent();
		
		CloseDialog();
	}
}
