/*
 * Marks the home spot of the ability named abilityName. MoveToResetAbility walks up from the
 * parent to the nearest group container and the nearest AbilitiesGroup ancestor, then asks the
 * container to show that group. Nothing happens without a container, and the group passed may be
 * null.
 */
using UnityEngine;

public class DefaultAbilityLocation : MonoBehaviour 
{
	public string abilityName = string.Empty;
	
	public void MoveToResetAbility()
	{
		ControlDialogAbilitiesGroupContainer container = null;
		AbilitiesGroup sourceGroup = null;
		
		Transform currentParent = transform.parent;
		while(currentParent != null)
		{
			ControlDialogAbilitiesGroupContainer groupContaner = (ControlDialogAbilitiesGroupContainer)currentParent.GetComponent(typeof(ControlDialogAbilitiesGroupContainer));	
			if(groupContaner != null)
			{
				container = groupContaner;
				break;
			}
			currentParent = currentParent.parent;
		}
		
		// The second walk restarts from the parent, so the two ancestors are found independently.
		currentParent = transform.parent;
		while(currentParent != null)
		{
			AbilitiesGroup abilityGroup = (AbilitiesGroup)currentParent.GetComponent(typeof(AbilitiesGroup));	
			
			if(abilityGroup != null)
			{
				sourceGroup = abilityGroup;
				break;
			}
			currentParent = currentParent.parent;
		}
		
		if(container != null)
		{
			container.SetActiveGroup(sourceGroup);
		}
	}
}
