/*
 * Runs the armor shop dialog, which switches between buying from the shop and managing the
 * knight's own armor. Start loads the saved tab, builds a goods provider for that armor type, the
 * knight's career and level, and fetches its data. The fetch callback rebuilds the shelf and
 * starts a refresh countdown. Tab buttons, item selection and buy, rent, sell and equip callbacks
 * all end in ShowShelf, which rebuilds the shelf from provider.goods or provider.inventory.
 * currentItem holds the selection that the button handlers act on. Confirmation dialogs call back
 * into this object by the event names set on them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Model;
using UnityEngine;
using Action = System.Action;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;
using Time = UnityEngine.Time;

public class ControlDialogArmorShopModal : ControlDialogModal
{
	public ControlArmorShelf armorShelfPrefab;
	public List<ControlArmorShelf> armorShelfs;
	public AudioClip buySound;
	public GameObject shopButton;
	public GameObject inventoryButton;
	public SpriteText title;
	public ControlConfirmBuyItem buyItemConfirmPrefab;
	public ControlShopItemComparer itemComparer;
	public GameObject statsInfo;
	public GameObject btnEquip;
	public GameObject btnRefresh;
	public ControlDialogGatchaSelector windowGatchaPrefab;
	public GameObject gatchaButton;
	public GameObject gatchaCubeIcon;
	public GameObject backgroungShop;
	public KnightView knightView;
	public SpriteLabel remainTimeInfo;
	private DateTime endTime;
	private Model.Armor.Type currentArmor;

	public ControlArmorShopSelectors selectorButtons;
	private TopMenuMODE shopType = TopMenuMODE.Armor;

	/// <summary>
	/// True means shop mode and false means inventory mode. The setter shows the button for
	/// switching to the other mode: shopButton appears in inventory mode and inventoryButton in
	/// shop mode.
	/// </summary>
	public bool shop
	{
		get
		{
			return shopType == TopMenuMODE.Armor;
		}
		set
		{
			shopType = value ? TopMenuMODE.Armor : TopMenuMODE.None;
			if (shopButton != null && inventoryButton != null)
			{
				shopButton.SetActiveRecursively(!value);
				inventoryButton.SetActiveRecursively(value);
			}
		}
	}
	/// <summary>
	/// This is the item selected on the shelf, and the parameterless OnEquip, OnBuy and OnSell act
	/// on it. ShowShelf clears it.
	/// </summary>
	private GoodsProvider.Item currentItem = null;
	private GoodsProvider provider;
	private bool currentShop = true;
	float oldMaxDeltaTime;
	/// <summary>
	/// This is a copy of the knight's equipped armors, and the selector icons are drawn from it.
	/// Equip replaces the entry of the same armor type so the icons follow equips made in this
	/// dialog.
	/// </summary>
	List<Model.Armor> currArmors;
	public Price price;
	
	public SpriteText setInfo;

	/// <summary>
	/// SetDefaultItemSelected sets this static item, and the shelf preselects it after each fetch.
	/// </summary>
	private static GoodsProvider.Item defaultItem = null;

	public override void Start()
	{
		base.Start();
		var player = CD.player;
		// The tab has to be loaded before the provider is built, because the provider is created
		// for that armor type.
		currentArmor = (Model.Armor.Type)LoadTab();
		provider = ShopProviders.armorShop(currentArmor, player.knight.career, Model.Knight.GetKnight().knightLevel);
		btnEquip.SetActiveRecursively(false);
		btnRefresh.SetActiveRecursively(false);
		// The fetch completes through a callback, so its ShowShelf can run after the rest of
		// Start.
		FetchRoutine();
		currArmors = new List<Model.Armor>(CD.player.knight.armors);
		foreach(var item in currArmors)
			selectorButtons.SetArmorType(item);

		// Start lowers Unity's cap on a single frame's delta time to 0.05 s and keeps the old cap
		// in oldMaxDeltaTime, and OnDialogClose puts it back. Any early return added between these two points
		// would leave the cap lowered for the whole game.
		oldMaxDeltaTime = Time.maximumDeltaTime;
		Time.maximumDeltaTime = 0.05f;
		CD.onSceneChanged += OnActiveSceneChange;
		UpdateGatchaCubeIcon();
	}

	private void UpdateGatchaCubeIcon()
	{
		var cubeIconSprite = GatchaTimer.GetCubeIconSprite();
		gatchaCubeIcon.GetComponent<SpriteRenderer>().sprite = cubeIconSprite;
	}

	private void OnGatcha()
	{
		if (FeatureUpdateManager.Gatcha)
		{
			var dialog = (ControlDialogGatchaSelector)Instantiate(windowGatchaPrefab);
			dialog.transform.parent = transform;
			dialog.handler = this.gameObject;
			dialog.eventName = "OnRefreshPurchased";
			dialog.OnGatchaWindowChoice();
		}
	}

	void OnDestroy()
	{
		CD.onSceneChanged -= OnActiveSceneChange;
	}
	/// <summary>
	/// When the scene returns to the profile screen, the shelf is rebuilt for the current tab.
	/// </summary>
	void OnActiveSceneChange(ScreenType type)
	{
		if(type == ScreenType.profile)
			ShowShelf(currentArmor);
	}
	protected override void OnDialogClose ()
	{
		Time.maximumDeltaTime = oldMaxDeltaTime;
	}

	void OnArmor()
	{		
		SelectTab((int)Model.Armor.Type.Helm);
	}
	void OnShield()
	{		
		SelectTab((int)Model.Armor.Type.Shield);
	}
	void OnLance()
	{		
		SelectTab((int)Model.Armor.Type.Lance);
	}
	void OnHorse()
	{		
		SelectTab((int)Model.Armor.Type.Horse);
	}
	public void OnShop()
	{
		shop = true;
        // Switching mode keeps the current tab and only swaps the source list that ShowShelf
        // reads.
        SelectTab((int)currentArmor);
	}
	public void OnInventory()
	{		
		shop = false;
        SelectTab((int)currentArmor);
	}

	void OnItemSelected(GoodsProvider.Item item)
	{
		currentItem = item;
		// Equip is offered only in inventory mode, and only for an item that is neither equipped
		// nor locked.
		btnEquip.SetActiveRecursively(!shop && !item.isEquipped && !item.armor.isLocked);
		OnCompare(item);
		AnnounceSetItem(item.armor);

		if(price != null)
		{
			if(!shop && !item.armor.isLocked && !item.isEquipped)
			{
				price.SetPrice(currentItem.priceGold, currentItem.priceCrystals);
				var grid = price.GetComponent<LayoutGridSorted>();
				grid.columnCount = 1;
				// TopLeft.x minus BottomRight.x is minus the label width, so the grid shifts left
				// by half the gold label's width. For a 40-unit label the offset is -20.
				grid.offset.x = (price.goldLabel.spriteText.TopLeft.x - price.goldLabel.spriteText.BottomRight.x) / 2;
				grid.Refresh();
			}
		}
        if (shop)
        {
            CD.SceneChange(ScreenType.armorShop);
        }
	}

	void AnnounceSetItem(Model.Armor item)
	{
		// Outside shop mode the set text is cleared. Items with no set clear it too.
		if(item == null || item.armorSet == Model.Armor.ArmorSet.NoSet || !shop)
		{
			setInfo.Text = string.Empty;
			return;
		}

		// fullSetBonuses is indexed by the ArmorSet value, so the list has to hold one entry per
		// set, including NoSet at index 0.
		int bonis = provider.fullSetBonuses[(int)item.armorSet];
		// This counts the equipped inventory items of the same set. The count and the fixed 7 are
		// passed to the "current_set_items" text.
		int count = provider.inventory.FindAll((t)=>{
			return t.armor.armorSet == item.armorSet && t.isEquipped;
		}).Count;

		string text = Locale.T("current_set_items", count, 7) + "\t\t\t\t";

		string key = string.Empty;
		// Only the Attack, Hp and Armor sets choose a bonus text key. Any other set leaves the key
		// empty.
		switch(item.armorSet)
		{
			case Model.Armor.ArmorSet.Attack: 	key = "full_set_bonus_damage";
				break;
			case Model.Armor.ArmorSet.Hp: 		key = "full_set_bonus_hp";
				break;
			case Model.Armor.ArmorSet.Armor: 		key = "full_set_bonus_armor";
				break;
		}
		setInfo.Text = text + Locale.T(key, bonis);
	}

	void OnCompare(GoodsProvider.Item newItem)
	{
		if(provider == null) 
			return;
		// oldItem is the equipped inventory item of the same armor type, or null if none is
		// equipped. The comparer gets both items either way.
		var oldItem = provider.inventory.Find(i => i.armor.armorType == newItem.armor.armorType && i.isEquipped);

		itemComparer.Init(oldItem, newItem, shop);		
	}

	void OnEquip()
	{
		if(currentItem != null)
			Equip(currentItem);
	}
	void OnEquip(GoodsProvider.Item item)
	{
		currentItem = item;
		Equip(currentItem);
	}

	void Equip(GoodsProvider.Item item)
	{
		// The callback runs once the provider has equipped the item. Only then are currArmors and
		// the shelf updated.
		provider.Equip(item, () =>{
			int index = currArmors.FindIndex(x => x.armorType == item.armor.armorType);
			if(index >= 0) currArmors[index] = item.armor;
			ShowShelf(currentArmor);
		});
	}

	bool canBuy(GoodsProvider.Item item)
	{
		return true;
	}
	void OnBuy()
	{
		if(currentItem != null)
			OnBuy(currentItem);
	}
	void OnBuy(GoodsProvider.Item item)
	{
		if (item == null)
		{
			return;
		}
		currentItem = item;
		// When this check passes, a confirmation modal opens for the purchase. Otherwise no modal
		// opens, and only CompleteBuying runs.
		if (Model.Price.checkEnoughMoney(new Model.Price(provider.Gold, provider.Crystals), new Model.Price(currentItem.priceGold, currentItem.priceCrystals), -65))
		{
			var confirmModal = (ControlConfirmBuyItem)Instantiate(buyItemConfirmPrefab);
			confirmModal.Init(currentItem, transform);
		}
		else
		{
			CompleteBuying();
		}
	}

	void OnBuyConfirm()
	{
		Log.Message("Buying");
		// The item is captured locally so the callback logs and finishes the purchase it started,
		// even if currentItem changes meanwhile.
		var item = currentItem;
		instantItem = currentItem;
		provider.Buy(item, () =>
		{
			Analytics.Instance.LogRubySpending(Analytics.ItemType.Armor, item.priceCrystals);
			AudioSourceWithFilts.PlayClipAtPoint(buySound, Vector3.zero);
			ShowShelf(currentArmor);
			CompleteBuying();
		});
	}

	void OnRentConfirm()
	{
		Debug.Log("Renting");
		var item = currentItem;
		instantItem = currentItem;
		provider.Rent(item, () =>
		{
			AudioSourceWithFilts.PlayClipAtPoint(buySound, Vector3.zero);
			var mBox = DialogMessageBox.ShowConfirmation(gameObject, Locale.T("armor_do_you_want_equip_this_item"));
			PositionMessageBox(mBox);
			// These event names point to OnInstantEquip and OnInstantEquipRejected below, which
			// equip instantItem or highlight the inventory.
			mBox.eventName = "OnInstantEquip";
			mBox.eventNameCancel = "OnInstantEquipRejected";

			ShowShelf(currentArmor);
		});
	}

	void OnBuyReject()
	{
		CompleteBuying();
	}
	
	void OnSell()
	{
		OnSell(currentItem);
	}
	void OnSell(GoodsProvider.Item item)
	{
		// At maximum gold no sale starts, and the notice gets empty event names. This check runs
		// before the null check on the item.
		if (CD.player.isMaxGold)
		{
			var box = ControlDialogGoldNotice.ShowMessage(gameObject,true);
			box.eventName = "";
			box.eventNameCancel = "";
		}
		else
		{
			if (item == null) return;
			currentItem = item;
			var mBox = DialogMessageBox.ShowConfirmation(gameObject, Locale.T("armor_confirm_sell_item"));
			PositionMessageBox(mBox);
			mBox.eventName = "OnSellConfirm";
			mBox.eventNameCancel = "OnSellReject";
		}
	}

	protected override void OnDialogCancel()
	{
		// This assumes a ControlDialogProfileView exists in the scene. If none does, profileView is null
		// and cancelling throws before the dialog closes.
		var profileView = (ControlDialogProfileView)FindObjectOfType(typeof(ControlDialogProfileView));
		profileView.SendMessage("RefreshKnightView");
		CD.SceneChange(ScreenType.profile);
		base.OnDialogCancel();
	}
	void OnSellConfirm()
	{
		var item = currentItem;
		provider.Sell(item,()=>
		{
			AudioSourceWithFilts.PlayClipAtPoint(buySound, Vector3.zero);
			ShowShelf(currentArmor);
			// After the sale the gold cap is checked again, so a sale that reaches the cap shows
			// the notice.
			if (CD.player.isMaxGold)
			{
				var box = ControlDialogGoldNotice.ShowMessage(gameObject, true);
				box.eventName = "";
				box.eventNameCancel = "";
			}
		});
	}

	void OnSellReject()
	{

	}

	void OnRefresh()
	{
		// The confirmation dialog is loaded from Resources at this path on each call. Its success
		// event "OnRefreshPurchased" resets the provider and fetches again.
		var prefab = ((GameObject)Resources.Load("Gui/Dialogs/DialogConfirmBuyServer")).GetComponent<DialogConfirmBuyServer>();
        DialogConfirmBuyServer dialog = (DialogConfirmBuyServer)prefab.CreateInstance(gameObject);
		dialog.eventName = "OnRefreshPurchased";
		dialog.SetItem(provider.RefreshShopProduct);
		dialog.SetText(Locale.T("armor_shop__refresh_dialog_desc"));
		// z = -40 places the dialog in front of the shop.
		dialog.transform.localPosition = new Vector3(0,0,-40);
	}
	void OnUpgrade()
	{
		var prefab = ((GameObject)Resources.Load("Gui/Dialogs/DialogConfirmBuyServer")).GetComponent<DialogConfirmBuyServer>();
        DialogConfirmBuyServer dialog = (DialogConfirmBuyServer)prefab.CreateInstance(gameObject);
		dialog.eventName = "OnUpgradePurchased";
		dialog.SetItem(provider.UpgradeShopProduct);
		dialog.SetText(Locale.T("armor_shop__upgrade_dialog_desc"));
		dialog.transform.localPosition = new Vector3(0,0,-40);
	}
	void OnRefreshPurchased()
	{
		provider.Reset();
		FetchRoutine();
	}
	void OnUpgradePurchased()
	{
	}

	ControlArmorShelf currentShelf;

	void FetchRoutine()
	{
		provider.Fetch(() => {
			// provider.remainTime is in seconds. endTime is the local time when the shop
			// refreshes.
			TimeSpan span = TimeSpan.FromSeconds(Convert.ToDouble(provider.remainTime));
			endTime = DateTime.Now + span;

			remainTimeInfo.Text = Locale.T("armor_shop__refresh") + " \n" + provider.remainTime;
			// A coroutine started by name can only be stopped by name, so starting "Clock" by
			// string lets each fetch replace the old countdown.
			StopCoroutine("Clock");
			if(provider.remainTime > 0)
				StartCoroutine("Clock");
			else
                remainTimeInfo.Text = String.Empty;


            ShowShelf(currentArmor);
            // After a fetch the shelf preselects defaultItem. A tab change passes null instead.
            currentShelf.SelectFirst(defaultItem);
		});
	}

	private GoodsProvider.Item instantItem;
	void OnInstantEquip()
	{
		Equip(instantItem);
		CompleteBuying();
	}

    public void OnGatchaEquip(GoodsProvider.Item item)
    {
        // This only stores the item. OnInstantEquip equips it later.
        instantItem = item;
    }

	void OnInstantEquipRejected()
	{
		HighlightInventory();
		CompleteBuying();
	}

	void CompleteBuying()
	{
		TutorialManager.SetArmorBougthOnce();
	}

	void HighlightInventory()
	{
		var go = GameObject.Find("Inventory");
		if(go != null) iTween.PunchRotation(go, iTween.Hash("z", 30,"time", 0.4f)); 
	}

    void HighlightInventory(ref POINTER_INFO ptr)
    {
        // Only a tap triggers the highlight. Other pointer events are ignored.
        if(ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
            HighlightInventory();
    }

	/// <summary>
	/// The view updates once a second until endTime. At expiry the code calls OnRefreshPurchased,
	/// which fetches again, and that fetch can start a new countdown.
	/// </summary>
	IEnumerator Clock()
	{
		while(endTime > DateTime.Now)
		{
			ClockUpdateView();
			yield return new WaitForSeconds(1);
		}
		remainTimeInfo.Text = Locale.T("armor_shop__refresh") +": \n00:00";
		OnRefreshPurchased();
	}

	void ClockUpdateView()
	{
		TimeSpan timeToEnd = endTime - DateTime.Now;
		string text = string.Empty;
		text += timeToEnd.Hours != 0? string.Format("{0:0}" + Locale.T("hours_as_h") + " ", timeToEnd.Hours) : string.Empty;
		text += timeToEnd.Minutes != 0? string.Format("{0:0}" +  Locale.T("minutes_as_m"), timeToEnd.Minutes) : string.Empty;
		// Hours and minutes are left out when zero. Seconds are always padded to two digits. For
		// example, 0 h 2 min 5 s shows as "2" with the minutes unit, then "05" with the seconds
		// unit.
		text += timeToEnd.Seconds != 0? (timeToEnd.Seconds < 10? "0" : string.Empty) + string.Format("{0:0}"  + Locale.T("seconds_as_s"), timeToEnd.Seconds) : "00" +  Locale.T("seconds_as_s");
		remainTimeInfo.Text = Locale.T("armor_shop__refresh") +":  \n" + text;
	}

	void ShowShelf(Model.Armor.Type armor)
	{
	
		// Shop mode uses a larger title and a white background. Inventory mode uses a green tint.
		title.SetCharacterSize(shop? 15: 10);
		title.Text = Locale.T(shop?"armor_shop__button": "inventory__button");

		btnEquip.SetActiveRecursively(false);
		btnRefresh.SetActiveRecursively(shop);


		Utils.SetMaterialColor(backgroungShop, shop? new Color(1,1,1,1): new Color(28/255f, 79/255f,0,1));
		setInfo.Text = string.Empty;

		currentShelf = GetCurrentShelf();
		// The old shelf stays in place until the new one is filled, and is only destroyed after
		// that.
		var oldShelf = currentShelf;


		if(currArmors != null)
		{
			var selArmor = currArmors.Find(x => x.armorType == armor);
			if(selArmor != null)
				selectorButtons.SetArmorType(selArmor);
		}
		currentItem = null;
		currentArmor = armor;
		currentShop = shop;

		currentShelf = AddNewShelf(new Vector3(0,0,0));
		var source = shop? provider.goods : provider.inventory;
		var items = new GoodsProvider.GoodsList();
		var armorType = armor;

		// The Helm tab gathers helm, legs, shoulder and chest items, in that order, onto one
		// shelf.
		if(armorType == Model.Armor.Type.Helm)
		{
			items.AddRange(source.FindAll(item =>item.armor.armorType == Model.Armor.Type.Helm));
			items.AddRange(source.FindAll(item =>item.armor.armorType == Model.Armor.Type.Legs));
			items.AddRange(source.FindAll(item =>item.armor.armorType == Model.Armor.Type.Shoulder));
			items.AddRange(source.FindAll(item =>item.armor.armorType == Model.Armor.Type.Chest));
		}
		else
		{
			items.AddRange(source.FindAll(item =>item.armor.armorType == armorType));
		}
		currentShelf.Fill(items, shop);



		RemoveShelf(oldShelf);

		for(int i = 0; i < selectorButtons.selectors.Length; ++i)
		{
			var selector = selectorButtons.selectors[i];
			// For horse, lance and shield, the selector of that type is disabled. For every other
			// type the Helm selector is disabled, since all body parts share that tab.
			if(armor == Model.Armor.Type.Horse || armor == Model.Armor.Type.Lance || armor == Model.Armor.Type.Shield)
				selector.button.SetControlState(selector.type == armor? UIButton.CONTROL_STATE.DISABLED : UIButton.CONTROL_STATE.NORMAL);
			else
				selector.button.SetControlState(selector.type == Model.Armor.Type.Helm? UIButton.CONTROL_STATE.DISABLED : UIButton.CONTROL_STATE.NORMAL);

			var icon = selectorButtons.icons[i];
			if (icon != null)
			{
				if(armor == Model.Armor.Type.Horse || armor == Model.Armor.Type.Lance || armor == Model.Armor.Type.Shield)
					icon.defaultControlState = selector.type == armor? UIButton.CONTROL_STATE.DISABLED : UIButton.CONTROL_STATE.NORMAL;
				else
					icon.defaultControlState = selector.type == Model.Armor.Type.Helm? UIButton.CONTROL_STATE.DISABLED : UIButton.CONTROL_STATE.NORMAL;
				icon.SetControlState(icon.defaultControlState);
			} 
		}
	}

	ControlArmorShelf GetCurrentShelf()
	{
		// A shelf is created only when the list is empty. Otherwise the currentShelf field is
		// returned unchanged.
		if(armorShelfs.Count < 1)
		{
			var newShelf = (ControlArmorShelf)Instantiate(armorShelfPrefab);
			newShelf.transform.parent = this.transform;
			newShelf.transform.localPosition = new Vector3(0,0,0);
			armorShelfs.Add(newShelf);
			currentShelf = newShelf;
		}
		return currentShelf;
	}


	ControlArmorShelf AddNewShelf(Vector3 pos)
	{
		var newShelf = (ControlArmorShelf)Instantiate(armorShelfPrefab);
		newShelf.transform.parent = this.transform;
		newShelf.transform.localPosition = pos;
		armorShelfs.Add(newShelf);
		return newShelf;
	}
	void RemoveShelf(ControlArmorShelf shelf)
	{
		armorShelfs.Remove(shelf);
		Destroy(shelf.gameObject);
	}

	void OnGoldShop()
	{
		RaiseEvent(this, "OnGoldShop");
	}
	
	void OnItemBuyOk()
	{

	}

	public static void SetDefaultItemSelected(GoodsProvider.Item item)
	{
		defaultItem = item;
	}

	public static void SaveTab(int _index)
	{
		Preferences preference = CD.player.personalSettings.GetPrefs();
		Preferences node = preference.GetNode("ArmorPartsShopTab");
		node.SetInt("Tab", _index);
	}
	protected int LoadTab()
	{
		Preferences preference = CD.player.personalSettings.GetPrefs();
		Preferences node = preference.GetNode("ArmorPartsShopTab");
		// If no tab has been saved, the default value 5 is used and cast to Armor.Type by the
		// caller.
		return node.GetInt("Tab", 5);
	}

	public void SelectTab(int _index)
	{
		// The tab is saved before the shelf is shown, so the next Start opens on it.
		SaveTab(_index);
		ShowShelf((Model.Armor.Type)_index);
        currentShelf.SelectFirst(null);
	}

	void OnInfo()
	{
		var go = (GameObject)Instantiate(statsInfo);
		go.transform.parent = transform;
		// The stats panel keeps its x and y and is placed 30 units lower in z than the dialog.
		go.transform.position = new Vector3(go.transform.position.x,go.transform.position.y, transform.position.z - 30);
	}

}
