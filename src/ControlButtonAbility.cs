/*
 * Ability button that shows an ability's icon and remaining-use count and recolours the icon by
 * control state. SetAbility swaps in an icon prefab loaded from Resources by ability name.
 * OnStateChanged tints the icon active, pressed or passive. While the button is disabled, it keeps
 * a child object from the AbInv prefab active, and it hides that object again once the control is
 * enabled.
 */
using UnityEngine;
using Model;
using static Model.Abilities;

public class ControlButtonAbility : ControlButtonDialogEvent
{
	public SpriteLabel amountLabel;
	
	[HideInInspector]
	public Ability ability;
	
	private int  abilityAmount;
	private string abilityName;
	public MeshFilter mesh;
	[HideInInspector]
	public GameObject icon;
	[HideInInspector]
	public bool changeColorWhenPressed;
	
	public TutorialTarget target;
	
	public GameObject invalidAbilitySound;
	
	public Color colorActive  	= new Color(1.0f, 1.0f, 1.0f, 1.0f);
	public Color colorPressed 	= new Color(0.5f, 0.5f, 0.5f, 1.0f);
	public Color colorPassive 	= new Color(0.5f, 0.5f, 0.5f, 0.5f);
	
	public override void Awake()
	{
		base.Awake();
		if(amountLabel != null) amountLabel.gameObject.SetActiveRecursively(false);
	}
	
	/// <summary>
	/// A null or empty name clears the current icon and stops there, leaving the amount label as it
	/// was; any other name must match a prefab under Prefabs/Effects.
	/// </summary>
	public void SetAbility(string name, int amount = -1)
	{
		data = name;
		this.abilityName = name;
		
		if (name == "Gallop" && target != null)
			target.tutorKey = "tutorial__tap_ability_to_use_it";
		
		RemoveMesh();
		if (string.IsNullOrEmpty(name)) return;
		
		string path = "Prefabs/Effects/" + name;
		
		icon = Instantiate(Resources.Load(path)) as GameObject;
		icon.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
		icon.transform.localPosition = new Vector3(0, 0, -1);
		Utils.SetParent(icon.transform, transform);
		
		mesh = icon.GetComponent<MeshFilter>();
		
		abilityAmount = amount;
		UpdateAmount(abilityAmount);
	}
	
	public void SetAbility(Ability ability)
	{
		this.ability = ability;
		SetAbility(ability.name, ability.amount);
	}
	
	/// <summary>
	/// The label hides on zero and shows any other value, negatives included, so the default amount
	/// of -1 is displayed as "-1".
	/// </summary>
	public void UpdateAmount(int newAmount)
	{
		if(amountLabel == null) return;
		amountLabel.gameObject.SetActiveRecursively(newAmount != 0);
		if(newAmount != 0)
		{
			amountLabel.Text = newAmount.ToString();
		}
	}
	
	public void UpdateAmount()
	{
		if(ability == null) return;
		UpdateAmount(ability.amount);
	}
	
	/// <summary>
	/// mesh sits on the icon's root object, so destroying its gameObject removes the whole previous
	/// icon.
	/// </summary>
	protected void RemoveMesh()
	{
		if (mesh)
		{
			Destroy(mesh.gameObject);
			mesh = null;
		}
	}
	
	// this function is called when states of the object in Ability use dialog are changing ("state" setter in Control class)
	protected override void OnStateChanged()
	{	
    	base.OnStateChanged();
				
		if (controlEnabled)
		{
			if (invalidAbilitySound != null) invalidAbilitySound.SetActive(false);
			if (changeColorWhenPressed && isPressed)
			{
				UpdateColor(this.colorPressed);
			} 
			else 
			{
				UpdateColor(this.colorActive);
			}
		}
		else if (!controlEnabled)
		{
			UpdateColor(this.colorPassive);
			if (ability != null)
			{
				InitInvalidAbilitySoundButton();
			}
		}
	}
	
	public void PlayInvalidSoundOnClick()
	{
	}
	
	/// <summary>
	/// The object is created at most once and parented to this button, then only toggled; it stays
	/// active exactly while the control is disabled.
	/// </summary>
	public void InitInvalidAbilitySoundButton()
	{
		if (invalidAbilitySound != null)
		{
			invalidAbilitySound.SetActive(!controlEnabled);
			return;
		}
		
		invalidAbilitySound = Instantiate(Resources.Load("Prefabs/AbilityInfos/AbInv")) as GameObject;
		invalidAbilitySound.transform.position = this.gameObject.transform.position;
		invalidAbilitySound.transform.parent = this.transform;
		// if considered control is not enabled - than we need it to play sound, so activate button
		invalidAbilitySound.SetActive(!controlEnabled);
	}
	
	public override void OnLostFocus()
	{
		// A press still held when focus leaves is delivered as a click before the base handler
		// runs.
		if (isPressed)
			OnClick();
		base.OnLostFocus();
	}
	
	protected void UpdateColor(Color c)
	{
		if (mesh)
		{
			Utils.SetMaterialColor(icon, c, true);
		}
	}
}
