/*
 * Builds the battle ability bar. Init lays out one button per ability slot of the player's knight,
 * and InitAbilityButton fills each one, swapping in a lost or stolen ability first. StealAbility
 * and LoseAbility later find the buttons again as children of this object and restyle one of them
 * with a short scale animation. OnUseAbility asks the fighters dialog to apply a pressed button's
 * ability and disables that button when it succeeds.
 */
using System.Collections.Generic;
using UnityEngine;

public class ControlDialogAbilitiesBattle : MonoBehaviour
{

    public ControlButtonAbility abilityButtonPrefab;
    private ControlDialogFighters fightersDialog;
    public List<ControlButtonAbility> abilityButtons = new List<ControlButtonAbility>();

	private Model.Abilities.Ability stolenAbility;

    private Model.Abilities.Ability loseAbility;

    public void Init(ControlDialogFighters fightersDialog, Model.Abilities abilities, Model.Abilities.Ability stolenAbility, Model.Abilities.Ability loseAbility)
    {
        this.fightersDialog = fightersDialog;
		this.stolenAbility = stolenAbility;
        this.loseAbility = loseAbility;
        
        // With no abilities no buttons are created at all, not even disabled empty slots.
        if (abilities.Count == 0)
        {
            return;
        }

        int maxAbilities = CD.player.knight.maxAbilities;
        // Slots are indexed by each ability's position, so a position must lie in
        // 0..maxAbilities-1; two abilities on one position leave only the later one.
        Model.Abilities.Ability[] abilitiesPos = new Model.Abilities.Ability[maxAbilities];
        for (int i = 0; i < abilities.Count; i++)
        {
            if (abilities[i] != null)
            {
                abilitiesPos[abilities[i].position] = abilities[i];
            }
        }

        for (int i = 0; i < abilitiesPos.Length; i++)
        {
            var abilityButton = (ControlButtonAbility)Instantiate(abilityButtonPrefab);
            // Parenting the buttons under this dialog is what lets StealAbility and LoseAbility
            // find them with GetComponentsInChildren.
            abilityButton.transform.parent = transform;
            abilityButton.handler = gameObject;
            Model.Abilities.Ability ability = i < abilitiesPos.Length ? abilitiesPos[i] : null;
            InitAbilityButton(abilityButton, ability);
        }
    }

	private Model.Abilities.Ability CheckStolenAbility(Model.Abilities.Ability ability)
	{
		if (ability.name == "Steal" && this.stolenAbility != null)
		{
			return this.stolenAbility;
		}
		return ability;
	}

    private Model.Abilities.Ability CheckLoseAbility(Model.Abilities.Ability ability)
    {
        if (ability == this.loseAbility)
        {
            return new Model.Abilities.Ability();
        }
        return ability;
    }

    protected void InitAbilityButton(ControlButtonAbility button, Model.Abilities.Ability ability)
    {
        // Empty slots stay as disabled buttons and are not added to abilityButtons.
        if (ability == null)
        {
            button.controlEnabled = false;
            return;
        }

        // Lose is checked before steal; the lose match is by reference, and a lost ability is
        // shown as a fresh default Ability.
        ability = CheckLoseAbility(ability);
        ability = CheckStolenAbility(ability);

        button.SetAbility(ability);
        button.data = ability.name;
        button.controlEnabled = ability.CanUse();

        abilityButtons.Add(button);
    }

	public void StealAbility(Model.Abilities.Ability ability)
	{
		stolenAbility = ability;
		
		var buttons = this.GetComponentsInChildren<ControlButtonAbility>();
		foreach (ControlButtonAbility current in buttons)
		{
			// Only the first button showing the Steal ability is replaced; its icon then grows
			// from zero over half a second regardless of time scale.
			if (current.ability != null && current.ability.name == "Steal")
			{
				InitAbilityButton(current, this.stolenAbility);
				iTween.ScaleFrom(current.icon, iTween.Hash(new object[]
				{
					"scale",
					new Vector3(0f, 0f, 0f),
					"time",
					0.5f,
					"isLocal",
					true,
					"ignoretimescale",
					true
				}));
				break;
			}
		}
	}

    public void LoseAbility(Model.Abilities.Ability ability)
    {
        var buttons = GetComponentsInChildren<ControlButtonAbility>();
        foreach (ControlButtonAbility current in buttons)
        {
            // Matched by name rather than reference; the button keeps its ability and enabled
            // state, and only its amount text is cleared and its icon shrunk to zero.
            if (current.ability != null && current.ability.name == ability.name)
            {
                current.amountLabel.Text = string.Empty;
                iTween.ScaleTo(current.icon, iTween.Hash("scale", Vector3.zero, "time", 0.5f, "isLocal", true, "ignoretimescale", true));
                break;
            }
        }
    }

    protected void OnUseAbility(Control ctrl)
    {
        ControlButtonAbility button = ctrl as ControlButtonAbility;
        // After a successful use the count is refreshed and the button disabled; a refused use
        // leaves it clickable.
        if (fightersDialog.OnUseAbilityByPlayer(button.ability))
        {
            button.UpdateAmount();
            button.controlEnabled = false;
        }
    }
}
