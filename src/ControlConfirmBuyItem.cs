/*
 * Dialog for buying or renting an item; Init places it under the parent, which then handles its
 * events.
 */
using static Model.GoodsProvider;
using UnityEngine;

public class ControlConfirmBuyItem : ControlDialog {

	public Price buyPrice;
	public Price rentPrice;
	public ControlShopItem itemCard;
	public UIButtonCustom cancelButton;
	
	private Item item;

	public void Init(Item item, Transform parent) {
		transform.parent = parent;
		handler = parent.gameObject;
		Vector3 position = transform.localPosition;
		position.z = -40f;
		transform.localPosition = position;
		this.item = item;
		buyPrice.SetPrice(item.priceGold, item.priceCrystals);
		// Rent is a quarter of each price, at least 1 gold: 10 gold gives 2, 2 gold gives 1, 0
		// crystals stays 0 but 3 crystals give 1.
		rentPrice.SetPrice(Mathf.Max(1, item.priceGold / 4), 
						   Mathf.Max((item.priceCrystals == 0 ? 0 : 1), item.priceCrystals / 4));
		itemCard.Init(item, true);
	}
	
	void OnBuyConfirm() {
		RaiseEvent(this, "OnBuyConfirm");
		CloseDialog();
	}
	
	void OnRentConfirm() {
		RaiseEvent(this, "OnRentConfirm");
		CloseDialog();
	}
	
	void OnBuyReject() {
		RaiseEvent(this, "OnBuyReject");
		CloseDialog();
	}
}
