/*
 * Init builds the row from the names; UpdateAbilities and SelectAbility then act on the buttons
 * list it fills, and their index follows the order of the names.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One tab of the magic shop: a row of ability buttons of one type, each with its shop entry.
/// </summary>
public class AbilitiesGroup : MonoBehaviour
{
	public ShopAbilityButton buttonPrefab;
	public float buttonSpacing = 1f;

	List<ShopAbilityButton> buttons = new List<ShopAbilityButton>();

	public void Init(string[] abilityNames, Model.MagicShopProvider provider)
	{
		foreach (string abilityName in abilityNames)
		{
			// A name the provider lacks still gets a button, with a new Ability built from the
			// name and 0.
			Model.Abilities.Ability ability = provider.abilities.Find(a => a.name == abilityName) ?? new Model.Abilities.Ability(abilityName, 0);
			ShopAbilityButton button = (ShopAbilityButton)Instantiate(buttonPrefab);
			Utils.SetParent(button.transform, transform);
			// With spacing 1, the third button (Count 2) goes at x = 2.
			button.transform.localPosition = new Vector3(buttons.Count * buttonSpacing, 0, 0);
			button.Init(ability, provider.abilitiesToBuy.Find(item => item.ability == abilityName));
			buttons.Add(button);
		}
	}

	public void UpdateAbilities()
	{
		foreach (ShopAbilityButton button in buttons)
			button.UpdateAbility();
	}

	public void SelectAbility(int index)
	{
		// An index outside the list deselects every button.
		for (int i = 0; i < buttons.Count; i++)
			buttons[i].SelectButton(i == index);
	}
}
