/*
 * A tabbed ability shop with four groups, each filled from one career's ability list once the
 * magic shop provider has fetched. Tabs switch which group is visible and which tab button is
 * highlighted. Selecting a slot stores the name of the ability in the active tab in data and
 * raises OnUseAbility. abilityNames is built only in the fetch callback, so SelectAbility relies
 * on the fetch having completed.
 */
using UnityEngine;

public class ControlDialogMagicServerShop : ControlDialog
{	
		
	public AbilitiesToolbar toolbarBattle;
	public AbilitiesToolbar toolbarStorage;
		
	public AbilitiesGroup group1;
	public AbilitiesGroup group2;
	public AbilitiesGroup group3;
	public AbilitiesGroup group4;
	
	public UIStateToggleBtn tabButton1;
	public UIStateToggleBtn tabButton2;
	public UIStateToggleBtn tabButton3;
	public UIStateToggleBtn tabButton4;
		
	/// <summary>
	/// Index 0..3 of the visible tab; it is public so a starting tab set before the fetch is
	/// applied in the fetch callback.
	/// </summary>
	public int activeGroup = 0;

	/// <summary>
	/// Indexed [tab][slot]; rows come from the careers normal, paropank, warlock and alchemist in
	/// that order.
	/// </summary>
	string[][] abilityNames;
	
	Model.MagicShopProvider provider;
	
	public override void Start()
	{		
		base.Start ();	
		InitRoutine();		
	}
		
	private void InitRoutine()
	{		
		provider = Model.ShopProviders.magicShop();
		
		provider.Fetch( ()=>{
			
			var abilitiesPerTab = provider.MaxAbilities;
			
			// Row order must match group1..group4 and tabButton1..tabButton4, because
			// SetActiveGroup and SelectAbility use the same index for all of them.
			abilityNames = new string[4][];
			abilityNames[0] = Model.Knight.careers[ "normal" ].abilities;
			abilityNames[1] = Model.Knight.careers[ "paropank" ].abilities;
			abilityNames[2] = Model.Knight.careers[ "warlock" ].abilities;
			abilityNames[3] = Model.Knight.careers[ "alchemist" ].abilities;
						
			group1.Init( abilityNames[0], provider); 	
			group2.Init( abilityNames[1], provider);
			group3.Init( abilityNames[2], provider);
			group4.Init( abilityNames[3], provider);
			
			tabButton1.spriteText.GetComponent<SpriteLabel>().Text = Locale.T("magic_shop__tab_knight");
			tabButton2.spriteText.GetComponent<SpriteLabel>().Text = Locale.T("magic_shop__tab_mechanic");
			tabButton3.spriteText.GetComponent<SpriteLabel>().Text = Locale.T("magic_shop__tab_warlock");
			tabButton4.spriteText.GetComponent<SpriteLabel>().Text = Locale.T("magic_shop__tab_alchemist");
						
			// Applies the tab chosen before the fetch finished, or 0.
			SetActiveGroup( activeGroup );
		} );
	}
		
	/// <summary>
	/// i is a slot within the active tab: with activeGroup 2 and i 1, data becomes the second
	/// warlock ability. An i past the row's length throws IndexOutOfRangeException.
	/// </summary>
	public void SelectAbility(int i)
	{
		print("selected "+ abilityNames[activeGroup][i]);
		data = abilityNames[activeGroup][i];
		RaiseEvent(this, "OnUseAbility");	
	}
	
	public void SelectAbility1()
	{
		SelectAbility(0);
	}
	
	public void SelectAbility2()
	{
		SelectAbility(1);
	}
	
	public void SelectAbility3()
	{
		SelectAbility(2);
	}
	
	public void SelectAbility4()
	{
		SelectAbility(3);
	}
			
	public void OnUseAbility(Control ctrl)
	{
		// Forwards a child's event with the child, not this dialog, as sender.
		RaiseEvent(ctrl, "OnUseAbility");
	}
		
	/// <summary>
	/// Only the selected group stays active; groupIndex outside 0..3 hides all four groups and leaves every
	/// tab in its normal state.
	/// </summary>
	public void SetActiveGroup(int groupIndex)
	{
		activeGroup = groupIndex;
		group1.gameObject.SetActiveRecursively(groupIndex == 0);
		group2.gameObject.SetActiveRecursively(groupIndex == 1);
		group3.gameObject.SetActiveRecursively(groupIndex == 2);
		group4.gameObject.SetActiveRecursively(groupIndex == 3);	
		
		tabButton1.SetToggleState( groupIndex == 0 ? "Active" : "Normal");
		tabButton2.SetToggleState( groupIndex == 1 ? "Active" : "Normal");
		tabButton3.SetToggleState( groupIndex == 2 ? "Active" : "Normal");
		tabButton4.SetToggleState( groupIndex == 3 ? "Active" : "Normal");
	}	
	
	/// <summary>
	/// OnTab1..OnTab4 map to group indices 0..3.
	/// </summary>
	private void OnTab1()
	{
		SetActiveGroup(0);
	}
	
	private void OnTab2()
	{
		SetActiveGroup(1);
	}
	
	private void OnTab3()
	{
		SetActiveGroup(2);
	}
	
	private void OnTab4()
	{
		SetActiveGroup(3);
	}
	
	public void OnBack()
	{
		RaiseEvent(this, "OnReturn");		
	}	
}
