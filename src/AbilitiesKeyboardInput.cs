/*
 * Maps number keys to battle abilities: key 1 triggers the first ability button, key 2 the second,
 * and so on. The fighters decide whether the use succeeds, and only an accepted use refreshes the
 * button's amount and disables it.
 */
using UnityEngine;

public class AbilitiesKeyboardInput : MonoBehaviour
{
	public ControlDialogAbilitiesBattle abilities;
	public ControlDialogFighters fighters;

	private void Start()
	{
		abilities = gameObject.GetComponent<ControlDialogAbilitiesBattle>();
	}

	private void Update()
	{
		for (int i = 0; i < abilities.abilityButtons.Count; i++)
		{
			if (Input.GetKeyDown((i + 1).ToString()))
			{
				OnUseAbility(abilities.abilityButtons[i]);
			}
		}
	}

	protected void OnUseAbility(ControlButtonAbility button)
	{
		// Null buttons are skipped, and the button is changed only when OnUseAbilityByPlayer
		// returns true.
		if (button != null && fighters.OnUseAbilityByPlayer(button.ability))
		{
			button.UpdateAmount();
			button.controlEnabled = false;
		}
	}
}
