/*
 * A parent dialog that keeps one child at a time, either the magic shop or the buy-ability dialog,
 * both sharing one provider taken in Awake. Every switch goes through CloseCurrentDialog, so the
 * old child is closed before the callback creates the new one. CloseBuyAbilityDialog has the same
 * name as the event the buy dialog raises and brings the shop back. Closing this dialog equips the
 * provider's layout.
 */
using UnityEngine;


public class ControlDialogMagicShopSelector : ControlDialog
{		
	public ControlDialogBuyAbility dialogBuyAbilityPrefab;
	public ControlDialogMagicShop dialogMagicShopPrefab;
	
	public TutorialBase abilitiesSortTutorial;
	
	protected ControlDialog currentDialog;
	
	private Model.MagicShopProvider provider;
	
	public override void Awake()
	{
		base.Awake();
		
		provider = Model.ShopProviders.magicShop();
		
		Preferences prefs = CD.player.personalSettings.GetPrefs();
		// Reading the "AbitilyToolbarClicked" key clears it; the shop dialog opens whether or not
		// it was set.
		string newSelectedAbility = prefs.GetString( "AbitilyToolbarClicked" );
		if(!string.IsNullOrEmpty(newSelectedAbility))
		{
			prefs.SetString("AbitilyToolbarClicked", string.Empty);
			ShowMagicShopDialog();
		}
		else
		{
			ShowMagicShopDialog();
		}
	}
	
	protected void ShowMagicShopDialog()
	{
		CloseCurrentDialog(()=>{
			currentDialog = dialogMagicShopPrefab.CreateInstance(gameObject);
			((ControlDialogMagicShop)currentDialog).Init(provider);
		});
	}
	
	public void OnUseAbility(Control ctrl)
	{
	}
	
	protected void ShowBuyAbilityDialog(string name)
	{
		CloseCurrentDialog(()=>{
			// The buy dialog is created first and then given the shared provider and the ability
			// name.
			ControlDialogBuyAbility dialog = (ControlDialogBuyAbility)dialogBuyAbilityPrefab.CreateInstance(gameObject);
			dialog.Init(provider, name);
			currentDialog = dialog;
		});
	}		
	
	/// <summary>
	/// Closes the open child dialog, if there is one, and then always runs onClosed, so the next dialog is
	/// created only after the old one is gone.
	/// </summary>
	protected void CloseCurrentDialog(System.Action onClosed)
	{
		if(currentDialog != null)
		{	
			ControlDialogMagicShop currentShopDialog = currentDialog as ControlDialogMagicShop;

			if(currentShopDialog != null)
			{
				currentDialog.CloseDialog();					
				currentDialog = null;
				onClosed();
			}
			else
			{
				currentDialog.CloseDialog();	
				currentDialog = null;
				onClosed();
			}
		}
		else
		{			
			onClosed();
		}
	}
	
	public void OnAbilityBought()
	{
		Debug.LogError("Empty method if see this - remove refernce");
	}
	
	public void OnReturn()
	{
		// The child closes before OnReturn is raised to the owner.
		CloseCurrentDialog(()=>{					
				RaiseEvent(this, "OnReturn");
		});
	}
	
	public void CloseBuyAbilityDialog()
	{
		ShowMagicShopDialog();
	}
	
	protected override void OnDialogClose()
	{
		base.OnDialogClose();
		// The base close runs first, then Equip saves the layout; the empty callback means nothing
		// waits for the save.
		SaveAbilitiesLayout();
	}
	
	public void SaveAbilitiesLayout()
	{
		provider.Equip( ()=>{
		});	
	}
			
	public void OnBack()
	{
		CloseCurrentDialog(()=>{		
			RaiseEvent(this, "OnReturn");
		});
	}
}
