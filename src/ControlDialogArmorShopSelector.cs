/*
 * Hosts the armor shop and keeps at most one child dialog open, swapping among the armor shop,
 * class change and face selection screens. Each switch closes the current child before creating
 * the next. The shop, back and return buttons are passed to the parent as events.
 */
using UnityEngine;

public class ControlDialogArmorShopSelector : ControlDialog
{
	public ControlDialog dialogArmorShopPrefab;
	public ControlDialogCareerMenu dialogChangeClassPrefab;
	public ControlDialogSelectFace dialogSelectFacePrefab;

	protected ControlDialog currentDialog;

	public override void Start ()
	{
		base.Start ();
		ShowArmorShopDialog();
	}
	
	protected void ShowArmorShopDialog()
	{
		CloseCurrentDialog();
		Model.Knight knight = Model.Knight.GetKnight();
		currentDialog = dialogArmorShopPrefab.CreateInstance(gameObject);
	}
	protected void CloseCurrentDialog()
	{
		// Unity's boolean test on an object also treats a destroyed dialog as absent.
		if (currentDialog)
		{
			currentDialog.CloseDialog();
			currentDialog = null;
		}
	}
	void OnChangeClass()
	{
		CloseCurrentDialog();		
        var dlg = (ControlDialogCareerMenu)dialogChangeClassPrefab.CreateInstance(gameObject);	
		dlg.Init();
		// The new dialog is stored so the next switch closes it.
		currentDialog = dlg;	
	}
	
	void OnSelectFace()
	{
		CloseCurrentDialog();	
		var dlg = (ControlDialogSelectFace)dialogSelectFacePrefab.CreateInstance(gameObject);	
		dlg.Init();
		currentDialog = dlg;		
	}
	
	public void OnReturn()
	{
		RaiseEvent(this, "OnReturn");
	}
	
	public void CloseBuyArmorDialog()
	{
		ShowArmorShopDialog();
	}
	
	protected void OnArmorShop()
	{
		ShowArmorShopDialog();
	}
		
	public void OnMagicShop()
	{
		RaiseEvent(this, "OnMagicShop");
	}
	
	public void OnGoldShop()
	{
        RaiseEvent(this, "OnGoldShop");
	}
	
	public void OnHealthShop()
	{
		RaiseEvent(this, "OnHealthShop");
	}
	
	public void OnBack()
	{
		RaiseEvent(this, "OnBack");
	}

}
