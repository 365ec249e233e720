/*
 * Runs the server-backed shop dialog. Start builds the top menu, chooses a URL by shop type when
 * none is set, subscribes to store updates, fetches the catalog and selects the saved tab. Each
 * fetch clears the panels; its callback then builds one panel of entries per server tab, hides
 * unused tab buttons, requests store prices and checks pending receipts. Clicks lead to a store
 * purchase, a confirmation for game-currency items, or a separate event. A completed purchase
 * refreshes money and refetches everything.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Model;

public class DialogServerShop : ControlDialog
{
	public TopMenuMODE shopType;
	public TopMenuShopsNew topMenuPrefab;
	protected TopMenuShopsNew topMenu;
	public ControlServerShopItem itemPrefab;
	private ServerShopProvider provider = null;
	public AudioClip buySound;
	public GameObject[] panels;
	public UIStateToggleBtn[] tabs;
	public SpriteLabel tabDescriptionPrefab;
	public GameObject controllers;
	public string shopUrl;
	private ServerShopProvider.Item currentItem;
	private int index; // of current tab

	private void Start()
	{
		Debug.Log("DialogServerShop.Start");
		topMenu = MonoBeahaviourExtension.Instantiate<TopMenuShopsNew>(topMenuPrefab);
		topMenu.Init(transform, handler.transform, shopType, Locale.T("buff_shop__title"));
		// Only Gold and Buff get a default URL; other shop types keep whatever was assigned.
		if (string.IsNullOrEmpty(shopUrl)) {
			switch (shopType) {
			case TopMenuMODE.Gold:
				shopUrl = ServerGameSettings.getBankShopUrl();
				break;
			case TopMenuMODE.Buff:
				shopUrl = ServerGameSettings.getBuffShopUrl();
				break;
			}
		}
		// This subscription is removed in OnDialogClose.
		StoreKit.GetInstance().OnUpdateProducts+=OnUpdateProducts;
		provider = ShopProviders.ServerProvider;
		UpdateProductsRoutine();
		// The saved tab is selected immediately, before the asynchronous fetch fills the panels.
		SelectTab(LoadTab());
	}

	void ClearPanels()
	{
		foreach (var panel in panels) {
			panel.transform.DestroyAllChildren();
		}
		foreach (var tab in tabs) {
			tab.Text = string.Empty;
		}
		controllers.transform.DestroyAllChildren();
		WwwTexturePool.UnloadTextures(null);
	}

	protected void UpdateProductsRoutine()
	{
		ClearPanels();
		provider.Fetch(shopUrl, delegate() {
			// Server tabs map by index onto panels and tabs, so both arrays need at least as many
			// entries as the server sends.
			for (int i = 0; i<provider.tabs.Count;i++) {
				CreateGoods(panels[i], provider.tabs[i].items);
				tabs[i].Text = provider.tabs[i].name;
				SpriteLabel descr;
				// The description label is found by its generated name, so a refetch reuses it
				// instead of adding another one.
				Transform found = panels[i].transform.parent.FindChild("TabDecription" + (i+1));
				if (found == null) {
					descr = MonoBeahaviourExtension.Instantiate<SpriteLabel>(tabDescriptionPrefab);
					descr.name = "TabDecription" + (i+1);
					descr.transform.parent = panels[i].transform.parent;
					descr.transform.localPosition = descr.transform.position;
				} else {
					descr = found.GetComponent<SpriteLabel>();
				}
				descr.Text = provider.tabs[i].description;
				Vector3 panelPosition = panels[i].transform.parent.localPosition;
				// Each panel's parent sits one screen width further right in world units, so i=1
				// is at Screen.width / unitSize. SelectTab moves their shared parent by the
				// negative of the same offset.
				panelPosition.x = (Screen.width * i) / Utils.unitSize;
				panels[i].transform.parent.localPosition = panelPosition;
			}
			topMenu.UpdateMoney();
			for (int i = 0; i < tabs.Length; i++) {
				if (provider.tabs.Count <= i)
					tabs[i].gameObject.SetActiveRecursively(false);
			}
			RequestProductPrice();

			// start unchecked receipt sequence
			ReceiptQueue receipt = new ReceiptQueue();
			if (receipt.IsThereSomeReceipts()) {
				Debug.LogError("THERE IS SOME UNCHECKED RECEIPTS! Checking them out now...");
				receipt.Fetch();
			} else {
				Debug.LogError("THERE IS NO UNCHECKED RECEIPTS!");
			}
			
		});
	} 

	private void RequestProductPrice()
	{
		// Only real-money items are requested, and no request is sent when there are none. The
		// answers arrive through OnUpdateProducts.
		List<string> productIds = new List<string>();
		foreach (ServerShopProvider.ShopTab tab in provider.tabs)
			foreach (var item in tab.items)
				if (!string.IsNullOrEmpty(item.priceReal))
					productIds.Add(item.productId);
		if (productIds.Count>0)
			StoreKit.LoadProductList(productIds.ToArray());
	}

	private void OnUpdateProducts()
	{
		foreach (var item in transform.GetComponentsInChildren<ControlServerShopItem>())
		{
			item.UpdateProductPrice();
		}
	}

	private void CreateGoods(GameObject panel, ServerShopProvider.Items items)
	{
		List<ControlServerShopItem> created = new List<ControlServerShopItem>();
		foreach (ServerShopProvider.Item item in items)
		{
			ControlServerShopItem controlItem = MonoBeahaviourExtension.Instantiate<ControlServerShopItem>(itemPrefab);
			controlItem.handler = gameObject;
			controlItem.Init(panel.transform, item, shopType);
			created.Add(controlItem);
		}
		PositionGoods(panel);
	}

	private void PositionGoods(GameObject panel)
	{
		// Entries are relabeled first, then their price and clock rows are aligned to the lowest y
		// found on the panel.
		List<ControlServerShopItem> sortedItems = new List<ControlServerShopItem>();
		Vector3 pos = panel.transform.localPosition;
		pos.y = 0f;
		panel.transform.localPosition = pos;
		sortedItems.AddRange(panel.GetComponentsInChildren<ControlServerShopItem>());

		// Starting at 300 caps each aligned row at y 300 or lower.
		float priceRealYmin = 300f;
		float priceGameYmin = 300f;
		float clockYmin = 300f;

		foreach (ControlServerShopItem control in sortedItems) {
			// Init is rerun to reset texts and sizes before positions are measured; this also
			// restarts each clock.
			control.label.Init(control.item, shopType);
		}
		foreach (ControlServerShopItem control in sortedItems) {			
			priceRealYmin = Mathf.Min(priceRealYmin, control.label.priceReal.transform.localPosition.y);
			priceGameYmin = Mathf.Min(priceGameYmin, control.label.priceGame.transform.localPosition.y);
			clockYmin = Mathf.Min(clockYmin, control.label.clock.transform.localPosition.y);
		}
		foreach (ControlServerShopItem control in sortedItems) {
			pos = control.label.priceGame.transform.localPosition;
			pos.y = priceGameYmin;
			control.label.priceGame.transform.localPosition = pos;

			pos = control.label.priceReal.transform.localPosition;
			pos.y = priceRealYmin;
			control.label.priceReal.transform.localPosition = pos;

			pos = control.label.clock.transform.localPosition;
			pos.y = clockYmin;
			control.label.clock.transform.localPosition = pos;
		}
		panel.GetComponent<Layout>().Refresh();

		// The bounds start at the origin, so they always include zero.
		Bounds bounds = new Bounds(Vector3.zero, Vector3.zero);
		
		foreach (var r in panel.GetComponentsInChildren<Renderer>()) {
			bounds.Encapsulate(r.bounds.min);
			bounds.Encapsulate(r.bounds.max);
		}
		// For example, with orthographic size 320 and down -500: up is -320 and center is 90. The
		// y becomes max(45, -160 + 500), which is 340.
		float down = bounds.min.y;
		float orthographicSize = Camera.mainCamera.orthographicSize;
		float up = -orthographicSize;
		float center = (up - down) / 2;

		pos = panel.transform.localPosition;
		pos.y = Mathf.Max(center / 2, -orthographicSize / 2 - down);
		panel.transform.localPosition = pos;
	}
	
	private void OnItemSelected(Control ctrl)
	{
		ControlServerShopItem shopItem = ctrl as ControlServerShopItem;
		// The item is kept so that OnBuyConfirm can buy it after the confirmation dialog.
		currentItem = shopItem.item;
		// This one reserved product id raises its own event instead of buying.
		if(currentItem.productId == "[OfferBurstly]")
		{
			RaiseEvent(this, "OnBurstly");
		}
		else
			if (!string.IsNullOrEmpty(currentItem.priceReal)) {
				BuyRoutine(currentItem);
		} else {
			// The confirmation is shown only when the check passes, and its buttons raise
			// OnBuyConfirm or OnBuyReject here.
			bool enough = Model.Price.checkEnoughMoney(CD.player, new Model.Price(currentItem.priceGold, currentItem.priceCrystals), -65f);
			if (enough) {
				DialogMessageBox dialog = DialogMessageBox.ShowConfirmation(gameObject, Locale.T("armor_confirm_buy_item"));
				dialog.eventName = "OnBuyConfirm";
				dialog.eventNameCancel = "OnBuyReject";
			}
		}
	}

	private void OnBuyConfirm()
	{
		BuyRoutine(currentItem);
	}

	private void OnBuyReject()
	{
	}

	private void BuyRoutine(ServerShopProvider.Item item) 
	{
		provider.Buy(item, delegate()
		{
			// Only the panel of the currently selected tab is laid out again.
			PositionGoods(panels[index]);
			OnBought();
		});
	}
	
	private void OnBought()
	{
		Debug.Log("AT ONBOUGHT" + provider.gold);
		topMenu.UpdateMoney(new Model.Price(provider.gold, provider.crystals));
		AudioSourceWithFilts.PlayClipAtPoint(buySound, Vector3.zero);
		StoreKit.GetInstance().ProvideUpdateProduct();
		UpdateProductsRoutine();
	}

	protected override void OnDialogClose()
	{
		WwwTexturePool.UnloadTextures(null);
		// Clearing the provider keeps a repeated close from closing it twice.
		if (provider != null)
		{
			provider.Close();
			provider = null;
		}
		StoreKit.GetInstance().OnUpdateProducts-=OnUpdateProducts;
	 	base.OnDialogClose();
	}

	/// <summary>
	/// The index is stored under the shop type's name, so each shop remembers its own tab. LoadTab
	/// defaults to 0.
	/// </summary>
	public static void SaveTab(TopMenuMODE _shopType, int _index)
	{
		Preferences prefs = CD.player.personalSettings.GetPrefs();
		Preferences tabNode = prefs.GetNode("ServerShopTab");
		tabNode.SetInt(_shopType.ToString(), _index);
	}

	int LoadTab()
	{
		Preferences prefs = CD.player.personalSettings.GetPrefs();
		Preferences tabNode = prefs.GetNode("ServerShopTab");
		return tabNode.GetInt(shopType.ToString(), 0);
	}

	private void SelectTab(int _index)
	{
		Debug.Log("Tab selected: " + index);
		index = _index;
		SaveTab(shopType, _index);
		float panelsOffsetX = Screen.width * index / Utils.unitSize;
		// The loop runs over panels but indexes tabs, so tabs needs at least as many entries as
		// panels.
		for (int i = 0; i != panels.Length; i++) {
			if (i == index) tabs[i].SetToggleState("Active");
			else tabs[i].SetToggleState("Normal");
		}
		// The panels' grandparent slides over 0.6 seconds to show the selected panel.
		iTween.MoveTo(panels[0].transform.parent.parent.gameObject, new Vector3(-panelsOffsetX, 0f, 0f), 0.6f);
	}

	/// <summary>
	/// The OnTab1 to OnTab4 handlers map to tab indexes 0 to 3.
	/// </summary>
	private void OnTab1()
	{
		SelectTab(0);
	}
	
	private void OnTab2()
	{
		SelectTab(1);
	}
	
	private void OnTab3()
	{
		SelectTab(2);
	}

	private void OnTab4()
	{
		SelectTab(3);
	}
}
