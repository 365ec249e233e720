/*
 * Server-driven shop popup. Start picks a default URL by shop type when none was supplied,
 * subscribes to StoreKit price updates and asks the provider to fetch tabs. The fetch callback
 * fills panels[i] and tabs[i] for each fetched tab, hides unused tabs, requests store prices and
 * reselects the saved tab. Choosing an item leads to an offer wall, an ad, a real-money purchase,
 * or a funds check and a confirmation whose OnBuyConfirm calls BuyRoutine. After a purchase,
 * OnBought plays a sound, logs analytics and rebuilds everything with a new fetch.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Model;

public class DialogServerShopModal : ControlDialogModal
{
	public TopMenuMODE shopType;
	public ControlServerShopItem itemPrefab;
	ServerShopProvider provider;

	public AudioClip buySound;
	public AudioClip buyRubySound;
	public AudioClip buyAmuletSound;
	public GameObject mainPanel;
	public GameObject[] panels;
	public AutoSpriteControlBase[] tabs;
	public SpriteLabel tabDescriptionPrefab;
	public GameObject controllers;
	public string shopUrl;
	public SpriteText premiumMessageLabel;

	public UIButton moneyStatsButton;

	public GameObject jpLaw;

	public GameObject freeButtonDisabled;
	
	public DialogServerShopModal() : base() {}

	/// <summary>
	/// Holds the most recently awakened copy, so Awake can close an earlier copy that is still
	/// open.
	/// </summary>
	private static DialogServerShopModal instance = null;
	
	public override void Awake()
	{
		base.Awake();
		// Tabs start hidden, and the fetch callback reactivates only those that have fetched data.
		foreach(AutoSpriteControlBase tab in tabs)
			tab.gameObject.SetActiveRecursively(false);
		
		// Fix bug when this popup gets opened twice
		if (instance != null)
		{
			instance.CloseDialog();
			instance = null;
		}
		instance = this;
	}

	public override void Start()
	{
		base.Start();

		moneyStatsButton.gameObject.SetActiveRecursively(false);

		var dialogWidth = Utils.screenSizeInUnits[0];
		var spriteBackground = GetComponentInChildren<SpriteTiledCenter>();
		var shopBackgroundWidth = spriteBackground.width;
		var shopWidth = shopBackgroundWidth/dialogWidth - 0.040f;

		// A URL set by the caller before Start wins; only Gold and Buff have defaults, and other
		// types keep an empty URL.
		if (string.IsNullOrEmpty(shopUrl))
		{
			switch (shopType)
			{
				case TopMenuMODE.Gold: shopUrl = ServerGameSettings.getBankShopUrl(); break;
				case TopMenuMODE.Buff: shopUrl = ServerGameSettings.getBuffShopUrl(); break;
			}
		}
		StoreKit.GetInstance().OnUpdateProducts += OnUpdateProducts;
		provider = ShopProviders.ServerProvider;
		UpdateProductsRoutine();

		SelectTab(LoadTab());
		TutorialManager.GetInstance().SetAmuletShopClosed(false);
		
		Utils.CompressZ(transform);
	}

	void ClearPanels()
	{
		foreach(var panel in panels)
		{
			WwwTexturePool.UnloadTextures(panel.transform);
			panel.transform.DestroyAllChildren();
		}
		foreach(AutoSpriteControlBase tab in tabs)
			tab.Text = string.Empty;
		controllers.transform.DestroyAllChildren();
	}
	
	protected void UpdateProductsRoutine()
	{
		// Clearing first keeps a new fetch after a purchase from stacking new item controls on top
		// of old ones.
		ClearPanels();
		
		provider.Fetch(shopUrl, () => 
		{
			// Unity's == null is true for a destroyed object, so a fetch that finishes after the
			// dialog is gone does nothing.
			if (this == null)
				return;
			
			// tabs and panels must hold at least as many entries as the provider returns, since
			// both are indexed by the fetched tab index.
			for(int i = 0; i < provider.tabs.Count; i++)
			{
				tabs[i].gameObject.SetActiveRecursively(true);
				CreateGoods(panels[i], provider.tabs[i].items);
				tabs[i].Text = provider.tabs[i].name;

				var columnStep = new Vector3(92, 0, 0);
				var tabLayout = panels[i].GetComponent<LayoutCentered>();
				if (provider.tabs[i].items.Count < 5)
					columnStep = new Vector3(100, 0, 0);

				tabLayout.columnStep = columnStep;
				tabLayout.Refresh();
				
				
				SpriteLabel tabDescription;
				
				// The description label is found by the 1-based name TabDescriptionN under the
				// panel's parent, so repeated fetches reuse one label per tab.
				var panelDescription = panels[i].transform.parent.FindChild("TabDescription" + (i+1).ToString());
				if (panelDescription == null)
				{
					tabDescription = tabDescriptionPrefab.Instantiate<SpriteLabel>();
					tabDescription.name = "TabDescription" + (i+1).ToString();
					Utils.SetParent(tabDescription.transform, panels[i].transform.parent);
				}
				else
				{
					tabDescription = panelDescription.GetComponent<SpriteLabel>();
				}
				
				tabDescription.Text = provider.tabs[i].description;
			
				var sprite = tabs[i].GetComponentInChildren<Sprite>();
				if(sprite != null)
					StartCoroutine(Utils.UpdateSprite(tabs[i].GetComponentInChildren<Sprite>(),
												 provider.tabs[i].imageUrl));
				var text = tabs[i].GetComponentInChildren<SpriteText>();
				if(text != null)
					text.Text = provider.tabs[i].name;
				var pos = panels[i].transform.parent.localPosition;
				// Each panel's parent sits one screen width in units further right per index, e.g.
				// index 2 at 2 * Screen.width / unitSize; SelectTab shifts mainPanel left by the
				// same amount to show that tab.
				pos.x = Screen.width*i/Utils.unitSize;
				panels[i].transform.parent.localPosition = pos;
			}
			
			List<AutoSpriteControlBase> acctiveTabs = new List<AutoSpriteControlBase>();	
			for(int i = 0; i < tabs.Length; i++)
			{
				if(provider.tabs.Count <= i)
				{
					tabs[i].gameObject.SetActiveRecursively(false);					
				}
				else
				 acctiveTabs.Add(tabs[i]);
			}
			
			RequestProductPrice();
			
			SelectTab(LoadTab());
			CheckTutorial();
		});
	}
	
	void CheckTutorial()
	{
		CD.SceneChange(ScreenType.amuletShop);
	}

	void OnLeft()
	{
		// Wraps around: with three tabs, moving left from 0 selects 2.
		index--;
		if(index < 0)
			index = provider.tabs.Count - 1;
		SelectTab(index);
	}
	
	void OnRight()
	{
		index++;
		if(index >= provider.tabs.Count)
			index = 0;
		SelectTab(index);
	}

	void RequestProductPrice()
	{
		// Only items with a real price and no [SponsorPay] marker in their id are priced by the
		// store, and no request is made when none qualify.
		List<string> ids = new List<string>();
		foreach(var tab in provider.tabs)
			foreach(var item in tab.items)
				if(!string.IsNullOrEmpty(item.priceReal) && !item.productId.Contains("[SponsorPay]"))
					ids.Add(item.productId);
		if(ids.Count > 0)
			StoreKit.LoadProductList(ids.ToArray());
	}
	
	void OnUpdateProducts()
	{
		if(this != null)
			foreach(var shopItem in GetComponentsInChildren<ControlServerShopItem>())
				shopItem.UpdateProductPrice();
	}
	
	ServerShopProvider.Item currentItem;
	int index = 0;
	void CreateGoods(GameObject panel, ServerShopProvider.Items items)
	{
		List<ControlServerShopItem> controls = new List<ControlServerShopItem>(); 
		foreach(var item in items)
		{
			var itemControl = itemPrefab.Instantiate<ControlServerShopItem>();
			itemControl.handler = gameObject;
			itemControl.Init(panel.transform, item, shopType);
			controls.Add(itemControl);
		} 
		PositionGoods(panel);
	}

	void PositionGoods(GameObject panel)
	{
		panel.GetComponent<Layout>().Refresh();
	}
	
	void BuyAmulet()
	{
		currentItem = provider.tabs[0].items[0];
		if(!string.IsNullOrEmpty(currentItem.priceReal))
			BuyRoutine(currentItem);
		else
		{
			// When the funds check fails, no dialog opens and nothing is bought.
			var playerEnoughMoney = Model.Price.checkEnoughMoney(CD.player, new Model.Price(currentItem.priceGold, currentItem.priceCrystals), -85f);
			if(playerEnoughMoney)
			{
				var confirmationDialog = DialogMessageBox.ShowConfirmation(gameObject, Locale.T("armor_confirm_buy_item"));
		   		confirmationDialog.eventName = "OnBuyConfirm";
				confirmationDialog.eventNameCancel = "OnBuyReject";
			}
		}
	}
	
	void OnItemSelected(Control ctrl)
	{
		TutorialManager.SetAmuletBougthOnce();
		
		ControlServerShopItem currCtrl = ctrl as ControlServerShopItem;
		currentItem = currCtrl.item;
		Debug.Log("Buying item " + currentItem.productId + " " + currentItem.priceReal);
		
		// A non-empty real price routes by id marker: [SponsorPay] opens the offer wall,
		// [UnityAds] shows an ad, and anything else starts the store purchase; items without a
		// real price need the funds check and a confirmation.
		if(!string.IsNullOrEmpty(currentItem.priceReal))
		{
			if (currentItem.productId.Contains("[SponsorPay]"))
			{
				Debug.LogError("launching offerwall!");
				Debug.LogError("profuct id: " + currentItem.productId);
				CD.sponsorPayFacade.LaunchOfferWall(currentItem.productId);
			}
			else if (currentItem.productId.Contains("[UnityAds]"))
			{
				AdvertisementFacade.Show(currCtrl);
			}
			else
			{
				BuyRoutine(currentItem);
			}
		}
		else
		{
			var playerEnoughMoney = Model.Price.checkEnoughMoney(CD.player, new Model.Price(currentItem.priceGold, currentItem.priceCrystals), -85f);
			if(playerEnoughMoney)
			{
				var confirmationDialog = DialogMessageBox.ShowConfirmation(gameObject, 
																		   Locale.T("armor_confirm_buy_item"));
		   		// The confirmation raises OnBuyConfirm or OnBuyReject on this object, and
		   		// OnBuyConfirm buys the currentItem set above.
		   		confirmationDialog.eventName = "OnBuyConfirm";
				confirmationDialog.eventNameCancel = "OnBuyReject";
			}
		}
	}

	void OnBuyConfirm()
	{
		BuyRoutine(currentItem);
	}

	void OnBuyReject()
	{
	}

	void BuyRoutine(ServerShopProvider.Item item)
	{
		// The provider calls back once the purchase completes; the selected panel is laid out
		// again before OnBought rebuilds the shop.
		provider.Buy(item, () => 
		{
			PositionGoods(panels[index]);
			PositionGoods(panels[index]);
			OnBought(item);
		});
	}

	void OnBought(ServerShopProvider.Item item)
	{
		// Buff purchases use the amulet sound and log amulet spending, gold shop tab 1 uses the
		// ruby sound, and all others use the normal sound; a gold purchase may also show the
		// max-gold notice, and tab 0 logs gold spending.
		if (shopType == TopMenuMODE.Buff)
		{
			AudioSourceWithFilts.PlayClipAtPoint(buyAmuletSound, Vector3.zero);
			Analytics.Instance.LogRubySpending(Analytics.ItemType.Amulet, item.priceCrystals);
		}
		else if (shopType == TopMenuMODE.Gold && index == 1)
		{
			AudioSourceWithFilts.PlayClipAtPoint(buyRubySound, Vector3.zero);
		}
		else
		{
			AudioSourceWithFilts.PlayClipAtPoint(buySound, Vector3.zero);
			if (shopType == TopMenuMODE.Gold && CD.player.isMaxGold)
			{
				ControlDialogArmorShopModal armorShopModal = FindObjectOfType(typeof(ControlDialogArmorShopModal)) as ControlDialogArmorShopModal;
				ControlDialogMagicShop controlDialogMagicShop = FindObjectOfType(typeof(ControlDialogMagicShop)) as ControlDialogMagicShop;
				// The max-gold notice appears only when neither an armor shop nor a magic shop
				// dialog exists in the scene.
				if (armorShopModal == null && controlDialogMagicShop == null)
				{
					ControlDialogGoldNotice goldnotice = ControlDialogGoldNotice.ShowMessage(gameObject, true);
			 		goldnotice.eventName = "OnDialogCancel";
					goldnotice.eventNameCancel = string.Empty;
				}
			}
			if (shopType == TopMenuMODE.Gold && index == 0)
			{
				Analytics.Instance.LogRubySpending(Analytics.ItemType.Gold, item.priceCrystals);
			}
		}

		StoreKit.GetInstance().ProvideUpdateProduct();
		UpdateProductsRoutine();
	}

	protected override void OnDialogClose()
	{
		WwwTexturePool.UnloadTextures(transform);
		if(provider != null)
		{
			provider.Close();
			provider = null;
		}
		StoreKit.GetInstance().OnUpdateProducts -= OnUpdateProducts;
		base.OnDialogClose();
	}
	
	/// <summary>
	/// Stores the index under the shop type's name in the ServerShopTab node, so each shop type
	/// remembers its own tab; LoadTab reads it back with 0 as the default.
	/// </summary>
	public static void SaveTab(TopMenuMODE _shopType, int _index)
	{
		var prefs = CD.player.personalSettings.GetPrefs();
		var node = prefs.GetNode("ServerShopTab");
		node.SetInt(_shopType.ToString(), _index);
	}
	
	int LoadTab()
	{
		var prefs = CD.player.personalSettings.GetPrefs();
		var node = prefs.GetNode("ServerShopTab");
		return node.GetInt(shopType.ToString(), 0);
	}

	void SelectTab()
	{
		SelectTab(LoadTab());
	}
	
	public void SelectTab(int _index)
	{

		index = _index;
		SaveTab(shopType, index);
		var pos = Screen.width*index/Utils.unitSize;
		// The loop runs over panels but indexes tabs, so tabs must be at least as long as panels.
		for(int i = 0; i != panels.Length; i++)
		{
			var tab = tabs[i];
			tabs[i].spriteText.gameObject.SetActiveRecursively(i == index);
			// These are exact type comparisons, so a subclass of either button type matches
			// neither branch.
			if(tab.GetType() == typeof(UIStateToggleBtn))
			{
				var toggleButton = tab as UIStateToggleBtn;
				toggleButton.SetToggleState(i == index ? "Active" : "Normal");
			}
			else if(tab.GetType() == typeof(UIButtonCustomTiledCenter))
			{
				freeButtonDisabled.SetActive(i == index);
				tab.gameObject.SetActive(!(i == index));
				
				// With fewer than three fetched tabs, both the tiled-center tab and
				// freeButtonDisabled are hidden.
				if(provider.tabs.Count < 3)
				{
					freeButtonDisabled.SetActive(false);
					tab.gameObject.SetActive(false);
				}
			}
		}
		mainPanel.transform.localPosition = new Vector3(-pos, mainPanel.transform.localPosition.y, 0);
		
		bool isPayLawVisible = false;
		int tabIndex = Mathf.Clamp(index, 0, provider.tabs.Count - 1);

		// With no tabs fetched, the premium message and jpLaw keep whatever state they had.
		if (provider.tabs.Count == 0)
		{
			return;
		}
		
		foreach (var tab in provider.tabs)
		{
			foreach (var item in tab.items)
			{
				if (item.priceReal != string.Empty)
				{
					isPayLawVisible = true;
					break;
				}
			}
			if (isPayLawVisible)
				break;
		}
		
		// The premium message shows only on gold shop tab 1, for a player without premium.
		if (index == 1 && !CD.player.premium && shopType == TopMenuMODE.Gold)
		{
			premiumMessageLabel.gameObject.SetActive(true);
		}
		else
		{
			premiumMessageLabel.gameObject.SetActive(false);
		}
		
		// jpLaw is shown only when some fetched item has a real price and the locale id is ja.
		jpLaw.SetActive(isPayLawVisible && (Locale.GetLocaleId() == "ja"));
	}
	
	void OnTab1() { SelectTab(0); }
	void OnTab2() { SelectTab(1); }
	void OnTab3() { SelectTab(2); }
	void OnTab4() { SelectTab(3); }
	
	bool gettingStats = false;
	void OnMoneyStats()
	{
		// gettingStats blocks a second request until the success callback clears it.
		if (gettingStats)
			return;
		
		gettingStats = true;
		
		string requestUrl = ServerGameSettings.getLineCoinBalanceUrl(CD.core.memberNo.ToString());
		var successResponse = new ServerQuery.SuccessAction<ServerShopProvider.MoneyBalanceResponse>((response, async) => 
			{
				gettingStats = false;
				
				// Skips the message if this object has been destroyed by the time the balance
				// arrives.
				if (gameObject == null)
					return;
				
				DialogMessageBox.ShowMessage(gameObject, Locale.T(
					"money_stats_info",
					response.money.crystalFree,
					response.money.crystalPurchased,
					response.money.goldFree,
					response.money.goldPaid,
					response.money.endurancePvpPaid,
					response.money.endurancePvePaid));
			});
		
		CD.serverQuery.StartCoroutine(CD.serverQuery.GetResponse<ServerShopProvider.MoneyBalanceResponse>(
			requestUrl, 
			successResponse, 
			string.Empty, 
			true));
		
		Log.Error("HACK");
		var dlgAsync = CD.Get.GetComponentInChildren<ControlDialogAsync>();
		if (dlgAsync != null)
			Utils.SetParent(dlgAsync.transform, transform);
	}

	void OnUrlRules()
	{
		DalroLiaLauncher.ShowBoardWithId("terms", "LGAPP_ebiz_rules", Locale.T("japan_url_rules")); // Rules
	}

	void OnUrlNotice()
	{
		DalroLiaLauncher.ShowBoardWithId("terms", "LGSHAKE_sikin", Locale.T("japan_url_notice")); // Notice
	}

	protected override void OnDialogCancel()
	{
		// Cancelling the buff shop also changes the scene to the profile screen before closing.
		if (shopType == TopMenuMODE.Buff)
		{
			CD.SceneChange(ScreenType.profile);
		}
		CloseDialog();
	}
}
