/*
 * Shows one ability in the shop. Init derives three flags from the ability and its shop item, uses
 * them to toggle the lock, price and amount views, and adds a draggable copy of the ability when
 * it sits in the inventory position. UpdateAbility later re-reads the ability from the player's
 * list by name, recomputes availability, and adds or removes that draggable child. canBuy is set
 * only by Init and is reused by UpdateAbility.
 */
using UnityEngine;

public class ShopAbilityButton : MonoBehaviour 
{
	public Price price;
	public ControlButtonAbility image;
	public ControlDraggableAbility abilityButtonPrefab;
	public DefaultAbilityLocation abililtyDefaultLocation;
	public SpriteLabel lockedDescription;
	public GameObject locked; 
	public SpriteLabel amount;
	public GameObject background;
	public bool inInventory;

	private bool isDraggable;
	private bool canBuy;
	private bool isAvailable;
	private ControlDraggableAbility abilityButton;
	protected Model.Abilities.Ability ability;

	private Color32 colorSelected = new Color32 (38, 158, 0, 255);
	private Color32 colorDefault = new Color32 (255, 255, 255, 255);

	public string AbilityName
	{
		get
		{
			return ability.name;
		}
	}
	
	public void Init(Model.Abilities.Ability ability, Model.MagicShopProvider.Item item)
	{
		this.ability = ability;

		// A missing or locked item makes the ability unbuyable; it is available only when it is
		// also usable, and in the inventory only when available and at the inventory position.
		canBuy = item!=null && !item.locked;
		isAvailable = ability.CanUse() && canBuy;
		inInventory = isAvailable && ability.position == Model.Abilities.Position.InventoryIndex;


		Transform abilityButtonViewFound = transform.Find("AbilityButtonView");

		image.SetAbility(ability);
		image.controlEnabled = true;
		image.changeColorWhenPressed = true;

		abililtyDefaultLocation.abilityName = ability.name;
		abililtyDefaultLocation.gameObject.SetActiveRecursively(true);

		locked.SetActiveRecursively(!canBuy);

		image.gameObject.SetActiveRecursively(true);
		price.gameObject.SetActiveRecursively(canBuy);
		amount.gameObject.SetActiveRecursively(isAvailable);

		amount.Text = ability.amount.ToString();

		CreateDragableView();

		
		if (canBuy)
		{
			if (item!=null && price != null)
			{
				price.SetPrice(item.priceGold, item.priceCrystals);
			}
			else
			{
				price.SetPrice(0, 0);
			}
		}
		else 
		{
			// A null item here logs an error and returns after the lock, price and amount views
			// were already set.
			if (item == null) 
			{
				Debug.LogError("Can't find item for ability " + ability.name);
				return;
			}

			lockedDescription.Text = item.lockedDescription;
			price.gameObject.SetActiveRecursively(false);
			// Locked entries move the default location 30 units further along z.
			abililtyDefaultLocation.transform.position = abililtyDefaultLocation.transform.position + new Vector3(0,0,30);
		}
	}

	
	public void UpdateAbility()
	{
		// If the player no longer lists an ability with this name, the previous instance is kept
		// and its flags are recomputed.
		Model.Abilities.Ability ability = CD.player.abilities.Find(obj => obj.name == this.ability.name);

		if (ability != null)
		{
			this.ability = ability;
		}
		
		isAvailable = this.ability.CanUse() && canBuy;
		inInventory = isAvailable && this.ability.position == Model.Abilities.Position.InventoryIndex;

		// The existing draggable child decides the action, so a second one is not created and an
		// existing one is destroyed once the ability leaves the inventory.
		ControlDraggableAbility dragableViewButton = (ControlDraggableAbility)GetComponentInChildren(typeof(ControlDraggableAbility));

		if (inInventory)
		{
			if (dragableViewButton == null)
			{
				CreateDragableView();
			}
		}
		else
		{
			if (dragableViewButton != null)
			{
				DeleteDraggableView(dragableViewButton);
			}
		}

		amount.gameObject.SetActiveRecursively(isAvailable);
		amount.Text = this.ability.amount.ToString();
	}

	public void SelectButton(bool isSelected)
	{
		Utils.SetMaterialColor(background, isSelected ? colorSelected : colorDefault);
	}

	public void DeleteDraggableView(ControlDraggableAbility drg)
	{
		Object.Destroy(drg.gameObject);
	}
	
	public void CreateDragableView()
	{
		// Does nothing unless inInventory; the new button is parented under the default location
		// and shifted by -10 along z.
		if (!inInventory)
			return;

		ControlDraggableAbility draggableViewButton = (ControlDraggableAbility)Instantiate(abilityButtonPrefab);
		Utils.SetParent(draggableViewButton.transform, abililtyDefaultLocation.transform);
		
		draggableViewButton.SetAbility(ability.name);
		draggableViewButton.transform.position = draggableViewButton.transform.position + new Vector3 (0, 0, -10);

		isDraggable = true;
	}
}
