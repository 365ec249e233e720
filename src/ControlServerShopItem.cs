/*
 * Builds one shop entry and wires it to its item. Init stores the item, parents the entry, creates
 * and initializes its label, then starts an image download whose result resizes the click
 * collider. The buy button is hidden when the item has no gold, crystal or real price.
 * UpdateProductPrice later swaps in the store's price string.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ControlServerShopItem : ControlDialog
{
	public ServerShopProvider.Item item = null;
	public Sprite sprite;
	public BoxCollider collider;
	public Transform view;
	public GameObject buttonBuy;
	public ControlServerShopItemLabel labelPrefab;
	public ControlServerShopItemLabel label;
	public GameObject tutorialTargetMagicSlot;
	public GameObject lockerPrefab;
	public GameObject locker;

	public void Init(Transform parent, ServerShopProvider.Item item, TopMenuMODE shopType)
	{
		this.item = item;
		transform.parent = parent;
		label = MonoBeahaviourExtension.Instantiate<ControlServerShopItemLabel>(labelPrefab);
		label.transform.parent = view;
		label.Init(item, shopType);
		AdvertisementFacade.UpdateItemState(this);
		// The tutorial marker is kept only on the entry whose product id is "MagicSlot"; every
		// other entry destroys it at once.
		if(tutorialTargetMagicSlot != null && item.productId != "MagicSlot")
			DestroyImmediate(tutorialTargetMagicSlot);
		
		// The view copies its parent's active flag, so an entry created under an inactive panel
		// stays hidden along with the new label.
		view.gameObject.SetActiveRecursively(view.transform.parent.gameObject.active);

		StartCoroutine(LoadImageRoutine());
		
		// if "nothing" for sale - we disable button
		if (item.priceGold==0 && item.priceCrystals==0 && string.IsNullOrEmpty(item.priceReal)) {
			buttonBuy.SetActive(false);
		}
	}

	public void UpdateProductPrice()
	{
		if (!string.IsNullOrEmpty(item.priceReal)) {
			string price = StoreKit.GetPriceAsString(item.productId);
			if ( (price == null) || (price == string.Empty) ) // we got wrong data from the store for our product id
				price = item.priceReal; // fallback to item price
			label.priceReal.Text = price;
		}
	}
	
	private IEnumerator LoadImageRoutine()
	{
		CachedUrl imageNormal = new CachedUrl(this);
		yield return StartCoroutine(imageNormal.LoadCachedUrl(item.imageUrl));
		Utils.UpdateSpriteFromCachedUrl(sprite, imageNormal);

		// The collider is sized from the loaded sprite, so clicks only land correctly after the
		// download finishes.
		collider.size = new Vector3(sprite.uv_width / 2, sprite.uv_height / 2, 1.0f);
	}

	private void OnItemSelected()
	{
		RaiseEvent();
	}
}
