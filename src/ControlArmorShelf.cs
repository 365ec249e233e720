/*
 * Builds a scrolling list of item cells from a goods list, either as shop entries or as inventory
 * entries split by equipped state, and keeps the cells in order in shopItems. Fill resets the list
 * before creating new cells, and SelectFirst picks a cell after filling. Buy, sell, equip and
 * selection messages are passed up to the parent object.
 */
using System.Collections.Generic;
using static Model.GoodsProvider;
using UnityEngine;

public class ControlArmorShelf : MonoBehaviour
{
	public ControlShopItem shopItemPrefab;
	public ControlShopItem inventoryItemPrefab;
	public ControlShopItem inventoryEquipedItemPrefab;
	public UIScrollListWithButtons scroll;

	private bool shop;
	private List<ControlShopItem> shopItems = new List<ControlShopItem>();

	public void Fill(GoodsList list, bool isShop = true) {
		shop = isShop; 
		// Clearing first keeps shopItems and the scroll contents from holding cells of an earlier
		// fill.
		ClearGoods();
		CreateGoods(list);
	}
	
	private void ClearGoods() {
		shopItems.Clear();
		StopAllCoroutines();
		scroll.ClearList(true);
		scroll.transform.GetChild(0).DestroyAllChildren();
	}

	private void CreateGoods(GoodsList list) {
		int i = 0;
		foreach(var item in list) {
			shopItems.Add(AddCell(item));
			++i;
		}
	}
	
	private ControlShopItem AddCell(Item item) {
		ControlShopItem cell;
		// In shop mode every item uses the shop prefab, even if it is equipped.
		if(shop)
			cell = (ControlShopItem)Instantiate(shopItemPrefab);
		else if(item.isEquipped) {
			cell = (ControlShopItem)Instantiate(inventoryEquipedItemPrefab);
		} else {
			cell = (ControlShopItem)Instantiate(inventoryItemPrefab);
		}
		cell.Init(item, shop);
		scroll.AddItem(cell.gameObject);
		return cell;
	}
	
	public void SelectFirst(Item defaultItem = null) {
		if(shopItems.Count != 0 && shopItems[0] != null) {
			if(defaultItem == null) {
				shopItems[0].OnItemSelected();
			} else {
				int index = shopItems.FindAll(i => i.price != null && i.name != null).
							FindIndex(
								i => 
								i.price.price.crystals == defaultItem.priceCrystals && 
								i.price.price.gold == defaultItem.priceGold &&
								i.name.Text == defaultItem.name
							); 
				if(index >= 0 && index < shopItems.Count) {
					ControlShopItem item = shopItems[index];
					item.OnItemSelected();
					UIScrollListWithButtons scrollList = item.transform.parent.parent.GetComponent<UIScrollListWithButtons>();
					if(scrollList != null)
						scrollList.ScrollListTo(1f/shopItems.Count*(index +1));
				} else 
					shopItems[0].OnItemSelected();
			}
		}
	}
	
	void OnBuy(Item item) {
		transform.parent.SendMessage("OnBuy", item);
	}
	
	void OnSell(Item item) {
		transform.parent.SendMessage("OnSell", item);
	}
	
	void OnEquip(Item item) {
		transform.parent.SendMessage("OnEquip", item);
	}
	
	private void OnItemSelected(Item item) {
		transform.parent.SendMessage("OnItemSelected", item);
	}
	
	public void Slide(Vector3 amount) {
		// A time of zero moves the shelf by the amount at once.
		iTween.MoveBy(gameObject, iTween.Hash("amount", amount, "time", 0f));
	}
}
