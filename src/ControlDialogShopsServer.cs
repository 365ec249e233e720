/*
 * Swaps shop dialogs that are loaded as levels. Inside a camera fade, ShowDialog closes the dialog
 * held in currentDialog, loads the named level, and stores the result as the new currentDialog
 * before passing it to the callback. The armor, magic, gold and buff Show methods also instantiate
 * a TopMenuShopsNew and initialize it with a matching mode; the health shop gets no top menu. The
 * armor and inventory handlers only log an error.
 */
using UnityEngine;
using System;

/// <summary>
/// Contoller dialog for availible shops accessible through button, chest, etc.
/// </summary>
public class ControlDialogShopsServer : ControlDialog
{
	public string armorShop = "armorShop";
	public string magicShop = "magicShop";
	public string goldShop = "goldShop";
	public string healthShop = "healthShop";
	/// <summary>
	/// These values are level names passed to LoadDialogLevel; because they are public fields, they
	/// can be changed per instance.
	/// </summary>
	public string buffShop = "serverShop";	
	
	protected ControlDialog currentDialog;
	public TopMenuShopsNew topMenuPrefab;
	protected TopMenuShopsNew topMenu;

	private void Start()
	{
	}
	
	public void ShowArmorShop ()
	{
		ShowDialog (armorShop);
		// topMenu is overwritten on each call, and this class does not close the earlier menu.
		topMenu = topMenuPrefab.Instantiate<TopMenuShopsNew>();
		topMenu.Init(transform, transform, TopMenuMODE.Armor, "controldialog");
	}

	public void ShowMagicShop ()
	{
		ShowDialog (magicShop);
		topMenu = topMenuPrefab.Instantiate<TopMenuShopsNew>();
		topMenu.Init(transform, transform, TopMenuMODE.Magic, "controldialog");	
	}

	public void ShowGoldShop ()
	{
		ShowDialog (goldShop);
		topMenu = topMenuPrefab.Instantiate<TopMenuShopsNew>();
		topMenu.Init(transform, transform, TopMenuMODE.Gold, "controldialog");	
	}
	
	public void ShowHealthShop ()
	{
		ShowDialog (healthShop);
	}

	public void ShowBuffShop ()
	{
		ShowDialog(buffShop);
		topMenu = topMenuPrefab.Instantiate<TopMenuShopsNew>();
		topMenu.Init(transform, transform, TopMenuMODE.Buff, "controldialog");		
	}

	public void ShowDialog (string dialogLevel)
	{
		ShowDialog (dialogLevel, (ControlDialog dialog) => {});
	}

	public void ShowDialog (string dialogLevel, Action<ControlDialog> onDialogLoaded)
	{
		CameraFade.Instance.FadeOutIn (() => {
			
			CloseCurrentDialog();
			LoadDialogLevel(dialogLevel, (ControlDialog dialog) => {
				currentDialog = dialog;
				onDialogLoaded(dialog);
			}, true);
			
		});
	}

	public void CloseCurrentDialog()
	{
		// Unity's bool conversion is false for null and for destroyed objects, so a dialog
		// destroyed elsewhere is neither closed again nor cleared here.
		if (currentDialog)
		{
			currentDialog.CloseDialog();
			currentDialog = null;
		}
	}
	
	public void OnBack ()
	{
		RaiseEvent (this, "OnReturn");
	}
	
	public void OnReturn ()
	{
		RaiseEvent (this, "OnReturn");
	}
	
	public void OnArmorShop ()
	{
		Debug.LogError("DEPRECATED");
	}

	public void OnMagicShop ()
	{
		ShowMagicShop ();
	}

	public void OnGoldShop ()
	{
		ShowGoldShop ();
	}
	
	public void OnHealthShop ()
	{
		ShowHealthShop ();
	}

	public void OnBuffShop()
	{
		ShowBuffShop();
	}
	
	public void OnInventory ()
	{
		Debug.LogError("DEPRECATED");
	}
}
