/*
 * A draggable ability icon. SetAbility stores the ability name in data, loads its effect prefab as
 * a child icon and shows the count when the ability is placed. ability is looked up by name in
 * CD.player.abilities on every access, so the position changes made here edit the player's data
 * directly. A drop moves this icon into the target, swaps any icon already there into this icon's
 * old holder or resets it, and records the new slot position. Drag end and reset refresh the
 * scene's group container. The Touch and iPhoneTouch overloads repeat the same steps.
 */
using UnityEngine;

public class ControlDraggableAbility : ControlDraggable 
{
	public SpriteLabel amount;
	
	private ControlDialogAbilitiesGroupContainer groupConteiner;	
	
	protected Sprite sprite;
	protected MeshFilter mesh;
	
	private Vector3 iconScale = new Vector3(0.35f, 0.35f, 0.35f); // the icons look large with the new ui so had to scale down to 0.35f
	
	[HideInInspector]
	
	public Model.Abilities.Ability ability { 
		// Returns null when the player has no ability with this name.
		get { 
			return CD.player.abilities.Find( a => a.name == data ); 
		}	
	}
	
	public override void OnDrag (Touch touch)
	{		
		base.OnDrag(touch);
		// The count is hidden while dragging; OnDragEnd shows it again when the ability sits in a
		// slot.
		amount.gameObject.SetActiveRecursively(false);
	}
	
	public override void OnDrag(iPhoneTouch touch)
	{
		base.OnDrag(touch);
		amount.gameObject.SetActiveRecursively(false);
	}
				
	public void SetAbility(string name)
	{
		data = name;
		
		// The icon prefab is found by ability name; if no such resource exists, Instantiate is
		// given null and throws.
		string path = "Prefabs/Effects/" + name;
			
		GameObject abilityIcon = (GameObject)Instantiate(Resources.Load(path));	
		abilityIcon.transform.localScale = iconScale;
		
		Utils.SetParent(abilityIcon.transform, transform);
		sprite = abilityIcon.transform.GetComponent<Sprite>();			
		mesh = abilityIcon.GetComponent<MeshFilter>();
		if(sprite)
		{
			// LateUpdate is called once right away instead of waiting for the next frame.
			sprite.LateUpdate();
		}			
					
		amount.Text = ability.amount.ToString();	
		// The count is shown unless the ability is at the inventory position.
		amount.gameObject.SetActiveRecursively(ability.position != Model.Abilities.Position.InventoryIndex);
	}	
	
	public override void OnDragBegin (Touch touch)
	{
		base.OnDragBegin (touch);
		
		// The container is looked up scene-wide on every drag start, not cached.
		groupConteiner = (ControlDialogAbilitiesGroupContainer)FindObjectOfType(typeof(ControlDialogAbilitiesGroupContainer));	
		if(groupConteiner != null)
		{
			groupConteiner.SelectAbilityByName(data);
		}
	}
	
	public override void OnDragBegin (iPhoneTouch touch)
	{
		base.OnDragBegin(touch);
		groupConteiner = groupConteiner = (ControlDialogAbilitiesGroupContainer)FindObjectOfType(typeof(ControlDialogAbilitiesGroupContainer));
		if( groupConteiner != null )
		{
			groupConteiner.SelectAbilityByName(data);
		}
	}

	/// <summary>
	/// Returns the first DefaultAbilityLocation whose abilityName matches, or null if there is
	/// none.
	/// </summary>
	protected override GameObject TryFindDefaultLocation ()
	{
		Object[] locations = GameObject.FindObjectsOfType(typeof(DefaultAbilityLocation));		
		
		foreach( DefaultAbilityLocation location in locations )
		{
			if( location.abilityName == ability.name )
			{				
				return location.gameObject;
			}
		}
		
		return null;
	}
	
	public override void OnReset()
	{
		base.OnReset();
		
		MoveToResetAbility();
	}
	
	/// <summary>
	/// If the ability is in a slot, it is moved back to InventoryIndex with its count hidden and
	/// the container is refreshed. In either case the matching location is then asked to show its
	/// group.
	/// </summary>
	protected void MoveToResetAbility()
	{
		GameObject defaultLocation = TryFindDefaultLocation();
		if(defaultLocation == null)
		{
			return;
		}
		
		Model.Abilities.Ability abilityToWork = ability;
		if(abilityToWork == null)
		{
			Debug.LogError("Can't found " + ability.name);
			return;
		}
		
		if(abilityToWork.position != Model.Abilities.Position.InventoryIndex)
		{
			amount.gameObject.SetActiveRecursively(false);
				
			abilityToWork.position = Model.Abilities.Position.InventoryIndex;
				
			groupConteiner = (ControlDialogAbilitiesGroupContainer)FindObjectOfType(typeof(ControlDialogAbilitiesGroupContainer));
			if( groupConteiner != null )
			{
				groupConteiner.UpdateAbilities();
				groupConteiner.SelectAbilityByNameColored(data);
			}
		}
		
		defaultLocation.GetComponent<DefaultAbilityLocation>().MoveToResetAbility();
	}
	
	public override void OnDragEnd (Touch touch)
	{		
		base.OnDragEnd(touch);
		
		// The count is shown only for positions below InventoryIndex, that is, slot positions.
		amount.gameObject.SetActiveRecursively(ability.position < Model.Abilities.Position.InventoryIndex);
		amount.Text = ability.amount.ToString();
		
		groupConteiner = (ControlDialogAbilitiesGroupContainer)FindObjectOfType(typeof(ControlDialogAbilitiesGroupContainer));
		if( groupConteiner != null )
		{
			// если начали взаимодействие со скиллом и не завершили его
			if(!isMoved)
			{
				// groupIndex becomes the index of the ability's type in GetAbilitiesTypes, or 0 if
				// not found: with types [x, y, z] and type z, it is 2.
				int groupIndex = 0;
				string[] abilityTypes = Model.Abilities.GetAbilitiesTypes();

				for( int i = 0; i < abilityTypes.Length; i++)
				{
					if( Model.Abilities.GetAbilitiesTypes()[i] == Model.Abilities.GetAbilityTypeByName( data ) )
					{
						groupIndex = i;
						break;
					}
				}

				// The tab is saved as a string under the ControlDialogAbilitiesGroupContainer
				// node, and the name is saved as "AbitilyToolbarClicked", which the selector
				// clears when it wakes.
				Preferences prefs = CD.player.personalSettings.GetPrefs();
				Preferences contprefs = prefs.GetNode("ControlDialogAbilitiesGroupContainer");		
				contprefs.SetString("activeGroup", groupIndex.ToString());
				
				prefs.SetString( "AbitilyToolbarClicked", data);
			}
			
			groupConteiner.UpdateAbilities();
			groupConteiner.SelectAbilityByNameColored(data);
		}
	}
	
	public override void OnDragEnd (iPhoneTouch touch)
	{
		// Same steps as the Touch overload.
		base.OnDragEnd(touch);
		
		amount.gameObject.SetActiveRecursively(ability.position < Model.Abilities.Position.InventoryIndex);
		amount.Text = ability.amount.ToString();
		
		groupConteiner = (ControlDialogAbilitiesGroupContainer)FindObjectOfType(typeof(ControlDialogAbilitiesGroupContainer));
		if( groupConteiner != null )
		{
			// если начали взаимодействие со скиллом и не завершили его
			if(!isMoved)
			{
				int groupIndex = 0;
				string[] abilityTypes = Model.Abilities.GetAbilitiesTypes();

				for( int i = 0; i < abilityTypes.Length; i++)
				{
					if( Model.Abilities.GetAbilitiesTypes()[i] == Model.Abilities.GetAbilityTypeByName( data ) )
					{
						groupIndex = i;
						break;
					}
				}

				Preferences prefs = CD.player.personalSettings.GetPrefs();
				Preferences contprefs = prefs.GetNode("ControlDialogAbilitiesGroupContainer");		
				contprefs.SetString("activeGroup", groupIndex.ToString());
				
				prefs.SetString( "AbitilyToolbarClicked", data);
			}
			
			groupConteiner.UpdateAbilities();
			groupConteiner.SelectAbilityByNameColored(data);
		}
	}
	
	public override void OnDrop (Touch touch)
	{			
		// Если уже на дроп точке который был занят способностями, то возвращаем тек. на место
		if( dragOver.transform.GetChildCount() > 0 )
		{
			Transform child = dragOver.transform.GetChild(0);		
			
			// Dropping onto the holder this icon already sits in just ends the drag.
			if(child == transform)
			{
				// если тащим то же способность над которой начали драг		
				OnDragEnd(touch);
				return;
			}
			
			// If this icon came from a droppable holder, the occupant moves into that holder at z
			// -10 and its slot position is updated; otherwise the occupant returns to its default
			// location.
			if( transform.parent.GetComponent<ControlDroppable>() != null )
			{
				// The occupant is reparented before this icon leaves its holder, so it takes this
				// icon's old place.
				child.parent = transform.parent;
				CheckPositionChange( child.parent.GetComponent<ControlAbilityDrop>(), child.GetComponent<ControlDraggableAbility>().ability.name );
				ControlDraggable.MoveToHolder( child.gameObject, new Vector3(0, 0, -10), true, 0.5f );
			}
			else
			{
				// возвращаем тек. перетаскиваемую область
				ControlDraggable childDraggable = child.GetComponent<ControlDraggable>();
				if(childDraggable != null)
				{
					childDraggable.OnReset();
				}
			}
		}	
		
		// The target is notified; a slot position is recorded only for ControlAbilityDrop targets.
		// Then the icon is reparented, animated into place and scaled back.
		dragOver.OnDragDrop();
		if( dragOver is ControlAbilityDrop )
		{
			CheckPositionChange( dragOver as ControlAbilityDrop, ability.name );
		}				
		transform.parent = dragOver.transform;
		ControlDraggable.MoveToHolder( gameObject, Vector3.zero, true, 0.5f );
		AnimateScale(normalScale);	
	}
	
	public override void OnDrop (iPhoneTouch touch)
	{
		Debug.Log("OnDrop");
			
		// Если уже на дроп точке который был занят способностями, то возвращаем тек. на место
		if( dragOver.transform.GetChildCount() > 0 )
		{
			Transform child = dragOver.transform.GetChild(0);		
			
			if(child == transform)
			{
				// если тащим то же способность над которой начали драг		
				OnDragEnd(touch);
				return;
			}
			
			if( transform.parent.GetComponent<ControlDroppable>() != null )
			{				
				child.parent = transform.parent;
				CheckPositionChange( child.parent.GetComponent<ControlAbilityDrop>(), child.GetComponent<ControlDraggableAbility>().ability.name );
				ControlDraggable.MoveToHolder( child.gameObject, new Vector3(0, 0, -10), true, 0.5f );
			}
			else
			{
				// возвращаем тек. перетаскиваемую область
				child.GetComponent<ControlDraggable>().OnReset();
			}
		}	
		
		dragOver.OnDragDrop();
		if( dragOver is ControlAbilityDrop )
		{
			CheckPositionChange( dragOver as ControlAbilityDrop, ability.name );
		}				
		transform.parent = dragOver.transform;
		ControlDraggable.MoveToHolder( gameObject, Vector3.zero, true, 0.5f );
		AnimateScale(normalScale);	
	}
	
	/// <summary>
	/// Copies the slot's position into the named ability only when it differs. The count it hides
	/// is always this icon's label, even when called for the swapped occupant.
	/// </summary>
	void CheckPositionChange(ControlAbilityDrop dropPlace, string abilityName)
	{
		Model.Abilities.Ability ability = CD.player.abilities.Find( x => x.name == abilityName);
		if(ability.position != dropPlace.position)
		{						
			ability.position = dropPlace.position;
			{
				amount.gameObject.SetActiveRecursively(false);
			}
		}
	}	
}
