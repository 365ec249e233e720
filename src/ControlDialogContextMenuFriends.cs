/*
 * Both menu entries raise their own event to the handler and then close the menu.
 */
using UnityEngine;

public class ControlDialogContextMenuFriends : ControlDialog 
{
	private void OnHeart()
	{
		RaiseEvent(this, "OnHeart");
		CloseDialog();
	}
	
	private void OnBrag()
	{
		RaiseEvent(this, "OnBrag");
		CloseDialog();
	}
}
