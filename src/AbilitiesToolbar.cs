/*
 * Builds and maintains the ability toolbar: a row of seven slots rebuilt from CD.player every time
 * CD.updatePlayer fires. Slots below the knight's maxAbilities become ControlAbilityDrop targets
 * holding draggable ability buttons, and the rest become locked placeholders that open a hint when
 * tapped. Slots gained since the last stored count play an unlock animation. GetAbilities and
 * GetAbilityList read the current arrangement back from the child hierarchy. ControlAbilityDrop
 * highlights the hovered slot during a drag and resets every sibling slot shortly after a drop.
 */
using UnityEngine;
using System.Collections.Generic;

using Model;
using static Model.Abilities;


public class AbilitiesToolbar : MonoBehaviour
{
	public ControlDraggableAbility abilityButtonPrefab;
	public ControlAbilityDrop dropPlacePrefab;
	public GameObject lockedPlacePrefab;
	private ControlDialogHint hint;
	public Layout layout;
	private void Awake()
	{
		// Subscribing before the first build means later player updates also rebuild the bar;
		// OnDestroy removes the handler so a destroyed toolbar is not called.
		CD.updatePlayer += UpdateToolBar;
		UpdateToolBar();
	}
	
	private void OnDestroy()
	{
		CD.updatePlayer -= UpdateToolBar;
	}
	
	void UpdateToolBar()
	{
		layout.Clear();

		Player settings = CD.player.personalSettings;
		
		int lastAvailableSlots = settings.GetLastAvailableSlots();
		// Example: stored count 3 and maxAbilities 5 gives unlocked true, so slots 3 and 4
		// animate. A stored count of 0 never animates.
		bool unlocked = lastAvailableSlots != 0 && (CD.player.knight.maxAbilities - lastAvailableSlots) > 0;
		// Stores the new maximum so the unlock animation plays only once per increase.
		if(lastAvailableSlots != CD.player.knight.maxAbilities)
		{
			settings.SetLastAvailableSlots(CD.player.knight.maxAbilities);
		}
		
		Ability[] abilities = new Ability[CD.player.knight.maxAbilities];
		foreach(Ability ability in CD.player.abilities)
		{
			// An ability whose position is at or past maxAbilities is left off the bar. Two
			// abilities with the same position leave the later one in the slot.
			if (ability.position < abilities.Length)
				abilities[ability.position] = ability;
		}
		
		// The bar always has seven children; index i at or beyond maxAbilities gets a locked
		// placeholder instead of a drop target.
		for (int i = 0; i < 7; i++)
		{
			if (i < abilities.Length)
			{
				ControlAbilityDrop control = (ControlAbilityDrop)Instantiate(dropPlacePrefab);
				control.transform.parent = transform;
				control.position = i;
				if (unlocked && i >= lastAvailableSlots && i < CD.player.knight.maxAbilities)
				{
					control.ShowUnlockAnimation();
				}
				if (abilities[i] != null)
				{
					Transform parent = control.transform;
					Utils.SetParent(GenerateAbilityButton(abilities[i]).transform, parent);
				}
			}
			else
			{
				GameObject lockedAbilityPlace = (GameObject)Instantiate(lockedPlacePrefab);
				lockedAbilityPlace.transform.parent = this.transform;
				
				// Points the placeholder's Control at this toolbar so its events are handled here.
				Control control = lockedAbilityPlace.GetComponentInChildren<Control>();
				if(control != null)
				{
					control.handler = this.gameObject;
				}
				
				Transform parent = lockedAbilityPlace.transform;
			}
		}
		
		layout.Refresh();
	}

	ControlDraggableAbility GenerateAbilityButton(Ability ability)
	{
		ControlDraggableAbility control = (ControlDraggableAbility)Instantiate(abilityButtonPrefab);
		control.SetAbility(ability.name);
		control.handler = this.gameObject;
		control.eventName = "OnRemoveAbility";
		return control;
	}

	public void OnLockedSlot(Control ctr)
	{
		// Closes any hint already open so only one is shown at a time.
		if (hint != null)
		{
			hint.transform.position = Vector3.zero; 
			hint.CloseDialog();
			hint = null;
		}

		int abilityLevel = CD.player.stats.nextAbilityLevel;
			
		// A next ability level of -1 shows the class-change hint; any other value is passed as the
		// argument of the next-level hint.
		if(abilityLevel == -1)
		{
			hint = ControlDialogHint.ShowMessage(this.gameObject, "change_class_ability_hint", true);
		}
		else
		{
			hint = ControlDialogHint.ShowMessageWithArgs(this.gameObject, "next_ability_hint", true, new object[] {abilityLevel});
		}
		hint.transform.localPosition = new Vector3(0,65,-30);
	}

	public void OnHintClose()
	{
		if (hint != null)
		{
			hint.transform.position = Vector3.zero; 
			hint.CloseDialog();
			hint = null;
		}
	}
	
	public string[] GetAbilities()
	{
		// Returns one entry per direct child, in child order. Slots without a draggable ability,
		// including locked placeholders, give an empty string.
		string[] abilities = new string[transform.GetChildCount()];
		for(int i=0;i!=abilities.Length;i++)
		{
			Transform child = transform.GetChild(i);
			ControlDraggableAbility control = child.GetComponentInChildren<ControlDraggableAbility>();
			abilities[i] = ((control == null) ? string.Empty : control.data);
		}
		
		return abilities;
	}

	public List<Ability> GetAbilityList()
	{
		List<Ability> abilitiesList = new List<Ability>();
		
		ControlAbilityDrop[] abilityControls = this.GetComponentsInChildren<ControlAbilityDrop>();
		foreach (ControlAbilityDrop abilityControl in abilityControls)
		{
			ControlDraggableAbility control = abilityControl.GetComponentInChildren<ControlDraggableAbility>();
			if (control != null)
			{
				// Writes each slot's index back into its Ability, so the returned list reflects
				// where abilities were dropped rather than their old positions.
				control.ability.position = abilityControl.position;
				abilitiesList.Add(control.ability);
			}
		}

		return abilitiesList;
	}
}

public class ControlAbilityDrop : ControlDroppable, IOnTouchEvent
{
	/// <summary>
	/// Default position until the toolbar assigns a slot index.
	/// </summary>
	public const int EmptyPosition = 8;
	
	public UIStateToggleBtn button;
	public GameObject lockIconPrefab;
	private GameObject lockIcon;
	public int position = EmptyPosition;
	
	private Vector3 activeScale = new Vector3(1.3f,1.3f,1.3f);
	private Vector3 normalScale = new Vector3(1f, 1f, 1f);
	private Color32 activeColor = new Color32(38,158,0,255);
	private Color32 normalColor = new Color32(255,255,255,255);
	
	public override void  Start()
	{
		base.Start ();
		if (button)
		{
			button.controlIsEnabled = false;
			button.SetToggleState("Normal");
		}
	}
	
	public void ShowUnlockAnimation()
	{
		lockIcon = (GameObject)Instantiate(lockIconPrefab);
		lockIcon.transform.parent = this.transform;
		lockIcon.SetActive(true);

		// The icon pulses in scale and rotation, then fades out over 1.5 s after a 1 s delay.
		// DestroyLockIcon removes it when the fade completes.
		iTween.ScaleTo(lockIcon, iTween.Hash("x", 1.3f, "y", 1.3f, "speed", 1, "loopType", "pingPong"));
		iTween.PunchRotation(lockIcon, iTween.Hash("z", -25, "time", 0.7f, "easeType", iTween.EaseType.linear, "loopType", iTween.LoopType.pingPong));
		iTween.FadeTo(lockIcon, iTween.Hash("amount", 0, "time", 1.5f, "delay", 1, "oncomplete", "DestroyLockIcon", "oncompletetarget", this.gameObject));
	}

	public void DestroyLockIcon()
	{
		if(lockIcon != null)
		{
			Destroy(lockIcon);
		}
	}
	
	public void SetStatement(bool isAcive)
	{
		AnimateScale((isAcive) ? activeScale : normalScale, this.gameObject);
		Color32 color = ((isAcive) ? activeColor : normalColor);
		Utils.SetMaterialColor(gameObject, color, false);
	}
	
	public void SetAllDropPlacesNormal()
	{
		ControlAbilityDrop[] abilityDrops = transform.parent.GetComponentsInChildren<ControlAbilityDrop>();
		foreach(ControlAbilityDrop abilityDrop in abilityDrops)
		{
			abilityDrop.SetStatement(false);
		}
	}
	
	/// <summary>
	/// Resets every sibling slot's highlight and tweens the first child of each occupied slot back
	/// to normal scale.
	/// </summary>
	public void SetOver()
	{
		ControlAbilityDrop[] abilityDrops = transform.parent.GetComponentsInChildren<ControlAbilityDrop>();
		foreach(ControlAbilityDrop abilityDrop in abilityDrops)
		{
			abilityDrop.SetStatement(false);
			if (abilityDrop.transform.GetChildCount() != 0)
			{
				Transform child = abilityDrop.transform.GetChild(0); //ControlDraggableAbility
				if (child != null) 
                {
					AnimateScale(normalScale, child.gameObject);
                }
			}
		}
	}
	
	public override void OnDragOverBegin(ControlDraggable control)
	{
		base.OnDragOverBegin(control);
		if (button)
		{
			button.SetToggleState("Over");
		}
		// Clears every sibling slot first so only the slot under the drag stays enlarged and
		// green.
		SetAllDropPlacesNormal();
		SetStatement(true);
	}
	
	public override void OnDragOverEnd(ControlDraggable control)
	{
		base.OnDragOverEnd(control);
		if (button)
		{
			button.SetToggleState("Normal");
		}
		SetStatement(false);
	}
	
	public override void OnDragDrop ()
	{
		base.OnDragDrop ();
		// The 0.51 s delay runs just after the 0.5 s AnimateScale tween, so the reset is not
		// overridden by a tween still running.
		Invoke("SetOver", 0.51f); //time for animation
	}
	
	public override void OnTouchEvent(Touch touch, RaycastHit hit)
	{
		base.OnTouchEvent(touch, hit);
	}

	public override void OnTouchEvent(iPhoneTouch touch, RaycastHit hit)
	{
		base.OnTouchEvent(touch, hit);
	}
	
	void ShowMagicShop()
	{
		ControlDialogProfileSelector magicShopSelector = (ControlDialogProfileSelector)FindObjectOfType(typeof(ControlDialogProfileSelector));
	}
	
	protected virtual void AnimateScale (Vector3 scale, GameObject obj)
	{
		iTween.ScaleTo (obj, iTween.Hash(
			"time", .5f, 
			"scale", scale, 
			"isLocal", true));
	}
}
