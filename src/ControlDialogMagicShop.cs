/*
 * Hosts the ability inventory. Init stores a provider and waits for its fetch; the fetch callback
 * creates the group container under this dialog, gives it every career name and restores the
 * container's own active tab. Tab changes arrive as strings through OnTab, and the hint label is
 * set once after setup from the player's ability layout and level progress. groupContainer exists
 * only after the fetch callback, so SelectTab and GetTab must not run before it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ControlDialogMagicShop : ControlDialog
{		
	public ControlDraggableAbility abilityButtonPrefab;
		
	public ControlDialogAbilitiesGroupContainer groupContainerPrefab;
	private ControlDialogAbilitiesGroupContainer groupContainer;
	
	public CastleBackground background;
	
	int activeGroup = 0;	
	
	List<string> abilitiesStorage;
	
	Model.MagicShopProvider provider;
	
	public SpriteLabel abilityHint;

	public override void Awake()
	{
		abilitiesStorage = new List<string>();
		
		if(background != null)
		{
			// Нужно если зашли в казарму  с сервера 
			background.Init(CD.player.career, false);
		}
	}
	
	public void Init(Model.MagicShopProvider provider)
	{
		this.provider = provider;
		InitRoutine();		
	}
		
	private void InitRoutine()
	{		
		provider.Fetch( ()=>{
			
			// The container is created per fetch and parented to this dialog, with this object set
			// as its handler.
			groupContainer = (ControlDialogAbilitiesGroupContainer)Instantiate(groupContainerPrefab);
			groupContainer.handler = this.gameObject;
			Utils.SetParent(groupContainer.transform, transform);
			
			var abilitiesPerTab = provider.MaxAbilities;
						
			groupContainer.Init( provider, Model.Knight.GetCareersNames());
			
			// The tab is read back from the container and then re-applied, so activeGroup and the
			// container agree.
			activeGroup = GetTab();
			SelectTab(activeGroup);
			
			UpdateAbilityHint();
		} );
	}
	
	void OnClose()
	{				
		// The scene change is requested before OnReturn is raised.
		CD.SceneChange(ScreenType.profile);
		RaiseEvent(this, "OnReturn");
	}
	
	public void SelectAbility(Control ctrl)
	{		
		data = ctrl.data;
	}	
				
	public void OnUseAbility(Control ctrl)
	{		
		RaiseEvent(ctrl, "OnUseAbility");
	}	
	
	public void SelectTab(int groupIndex)
	{
		activeGroup = groupIndex;
		groupContainer.SetActiveGroup(groupIndex);
        
	}
	
	public int GetTab()
	{
		activeGroup = groupContainer.GetActiveGroup();
		return activeGroup;
	}
	
	
 	public void OnBack()
	{
		RaiseEvent(this, "OnReturn");		
	}	
	
	/// <summary>
	/// Accepts "index" or "controller:index" and parses only the last part, so "tabs:2" selects 2.
	/// A non-numeric part makes int.Parse throw. The switch waits one frame.
	/// </summary>
	IEnumerator OnTab(string tab)
	{ 	
		Debug.Log(tab);
		string[] parts = tab.Split(new char[]{':'});
		string tabcontroller = string.Empty;
		
		if( parts.Length > 1 )
		{
			tabcontroller = parts[0];
		} 
			
		int tabIndex = (int.Parse(parts[parts.Length-1]));
		Debug.Log(tabIndex);
		yield return null;
		
		SelectTab(tabIndex);		
	}
	
	void OnGroupMoveComplete()
	{
	}
	
	/// <summary>
	/// No hint when the knight has more than 4 ability slots. If no ability is off the inventory
	/// position, the hint prompts to place one. Otherwise it depends on nextAbilityLevel: -1 shows
	/// the change-class hint, the current level shows nothing, and any other value shows that
	/// level.
	/// </summary>
	private void UpdateAbilityHint()
	{
		if(abilityHint == null)
		{
			return;
		}

		if(CD.player.knight.maxAbilities>4)
		{
			abilityHint.Text = string.Empty;
			return;
		}

		// FindIndex returning -1 means every ability is still at InventoryIndex.
		if(CD.player.abilities.FindIndex(a => a.position != Model.Abilities.Position.InventoryIndex) == -1)
		{
			abilityHint.Text = Locale.T("set_ability_hint");
		}
		else
		{
			var nextAbilityLevel = CD.player.stats.nextAbilityLevel;
			if( nextAbilityLevel == -1 )
			{
				// no levels left available
				abilityHint.Text = Locale.T("change_class_ability_hint");
			}
			else if( nextAbilityLevel == CD.player.experience.level )
			{
				abilityHint.Text = string.Empty;
			}
			else
			{
				abilityHint.Text = Locale.T("next_ability_hint", nextAbilityLevel);
			}
		}
	}
}
