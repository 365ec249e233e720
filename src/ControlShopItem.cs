/*
 * Shows one armor item in a shop or inventory list. Init builds a 3D model of the armor, the
 * price, the name, a small stats panel and the quality styling, and it disables buying for locked
 * items. The static model helpers place the mesh by armor type and move it to the GUI layer, and
 * other screens can call them directly. Buy, sell and equip first mark this item selected, which
 * clears the highlight of every sibling item, then forward the item by SendMessage to the object
 * three levels up; selection also sends the armor to the profile view to try on.
 */
using UnityEngine;

using Model;

public class ControlShopItem : MonoBehaviour
{
    public StatsSmall statsPrefab;
    protected StatsSmall stats;
	
	public Price		price;
	public Transform 	view;
	public ISpriteLabel 	name;	
	
	public GameObject	background;
	public GameObject	backgroundSelectedPrefab;
	public GameObject	backgroundSelectedPrefabUnique;
	public GameObject	uniqueSkinPrefab;
	public GameObject	rareSkinPrefab;

	private GameObject backgroundSelected;
	
	private bool isShop = false;

	public SpriteLabel	specialSetName;
	
	public ISpriteLabel	lockedDescription;
	
	public UIButtonCustom	buyButton;

    private GoodsProvider.Item item;

    /// <summary>
    /// Name colours by quality; the epic colour is also used for both named sets.
    /// </summary>
    private Color32 commonItemColor = new Color32((byte)255, (byte)255, (byte)255, (byte)255);
    private Color32 rareItemColor = new Color32((byte)100, (byte)191, (byte)242, (byte)255);
    private Color32 epicItemColor = new Color32((byte)252, (byte)231, (byte)001, (byte)255);

    public void Init(GoodsProvider.Item item, bool shop = true)
	{
	    this.item = item;
		
		CreateArmorModel();
		
		isShop = shop;
			
        // The shop flag picks the background colour; apart from that it is only stored in isShop.
        Utils.SetMaterialColor(background, shop ? new Color32(164, 98, 0, 255) : new Color32(0, 165, 0, 255), false);

		if (price != null)
		{
			price.SetPrice(item.priceGold, item.priceCrystals);
			
			LayoutGridSorted layout = price.GetComponent<LayoutGridSorted>();
			// Without a crystal price the layout drops one grid column and moves 6 units left
			// before Refresh re-arranges it.
			if (item.priceCrystals == 0)
			{
				layout.columnCount--;
				layout.offset.x = -6f;
			}
			
			layout.Refresh();
		}
		
	  	name.Text = item.name;

	    // A repeated Init destroys the previous stats panel immediately so panels do not stack.
	    if (stats != null)
        {
            DestroyImmediate(stats.gameObject);
        }
        
        stats = MonoBeahaviourExtension.Instantiate<StatsSmall>(statsPrefab);
        stats.shortFormat = true;
        stats.transform.parent = transform;
        stats.transform.localPosition = new Vector3(-27f, -7f, -1f);

	    // Attack is the integer mean of min and max, e.g. min 3 and max 6 give 4.
	    stats.attackDestroyed   = (item.armor.attackMin + item.armor.attackMax)/2;
        stats.healthDestroyed   = item.armor.hpBonus;
        stats.blockDestroyed    = item.armor.block;
        stats.critDestroyed     = item.armor.crit;

        stats.GetComponent<LayoutGridSorted>().Refresh();

        // Each quality may add a skin overlay and sets the set label and name colour; the two set
        // qualities skip the missing-prefab log, and an unlisted quality only clears the set
        // label.
        switch (item.quality)
        {
            case GoodsProvider.Item.Quality.Epic:
                if (uniqueSkinPrefab != null)
                {
                    Utils.SetParent(((GameObject)Instantiate(uniqueSkinPrefab)).transform, transform);
                }
                else
                {
                    Debug.LogError("uniqueSkinPrefab null!");
                }
                SetSpecialSetName(string.Empty);
                ChangeNameColor(epicItemColor);
                break;
                
            case GoodsProvider.Item.Quality.Rare:
                if (rareSkinPrefab != null)
                {
                    Utils.SetParent(((GameObject)Instantiate(rareSkinPrefab)).transform, transform);
                }
                else
                {
                    Debug.LogError("rareSkinPrefab null!");
                }
                SetSpecialSetName(string.Empty);
                ChangeNameColor(rareItemColor);
                break;

            case GoodsProvider.Item.Quality.Common:
                SetSpecialSetName(string.Empty);
                ChangeNameColor(commonItemColor);
                break;
            case GoodsProvider.Item.Quality.SetDarkKing:
                if (uniqueSkinPrefab != null)
                {
                    Utils.SetParent(((GameObject)Instantiate(uniqueSkinPrefab)).transform, transform);
                }
                SetSpecialSetName("dark_king_set");
                ChangeNameColor(epicItemColor);
                break;
            case GoodsProvider.Item.Quality.SetNecromancer:
                if (uniqueSkinPrefab != null)
                {
                    Utils.SetParent(((GameObject)Instantiate(uniqueSkinPrefab)).transform, transform);
                }
                SetSpecialSetName("necromancer_set");
                ChangeNameColor(epicItemColor);
                break;
            default:
                SetSpecialSetName(string.Empty);
                break;
        }

        // A locked item moves the stats panel up 5 more units on top of any set-name shift and
        // shows the localized lock text. It also keeps the buy button disabled by making that its
        // default state. An unlocked item loses the description object.
        if (lockedDescription != null)
        {
            if (!string.IsNullOrEmpty(item.armor.locked))
            {
                stats.transform.position = new Vector3(stats.transform.position.x, stats.transform.position.y + 5f, stats.transform.position.z);
                lockedDescription.Text = Locale.T(item.armor.locked);
                buyButton.SetControlState(UIButton.CONTROL_STATE.DISABLED);
                buyButton.defaultControlState = UIButton.CONTROL_STATE.DISABLED;
            }
            else
            {
                DestroyImmediate(lockedDescription.gameObject);
            }
        }
	}

    private void ChangeNameColor(Color32 color)
    {
        // Requires a ColorChanger component on the name object, otherwise changer is null.
        ColorChanger changer = name.gameObject.GetComponent(typeof(ColorChanger)) as ColorChanger;
        (name.gameObject.GetComponent(typeof(ColorChanger)) as ColorChanger).Start();
        changer.color = color;
        changer.Start();
    }

    protected void SetSpecialSetName(string name)
    {
        // Must run after the stats panel exists, because a non-empty set name also lifts the panel
        // 5 units; the name is a Locale key translated here.
        if (specialSetName != null)
        {
            if (!string.IsNullOrEmpty(name))
            {
                specialSetName.Text = Locale.T(name);
                stats.transform.position = new Vector3(stats.transform.position.x, stats.transform.position.y + 5f, stats.transform.position.z);
            }
            else
            {
                specialSetName.Text = string.Empty;
            }
        }
    }
	
	protected void CreateArmorModel()
	{
		Transform armor = CreateArmorModelWithParent(item.armor, view);
		Utils.CompressZ(transform);
	}
	
	
	public static Transform CreateArmorModelWithParent(Model.Armor armor, Transform parent)
	{
        // Scale, rotation and position are per-armor-type constants set on the local transform, so
        // they are relative to parent; the negative X scale mirrors the model.
        Transform armorTransform = KnightMesh.CreateArmorModel(armor, parent);

        armorTransform.localScale = GetScale(armor);
        armorTransform.localRotation = Quaternion.Euler(GetRotation(armor));
        armorTransform.localPosition = GetPosition(armor);
        // The recursion puts every descendant on the EZGui layer, not just the root.
        MoveToLayer(armorTransform, LayerMask.NameToLayer("EZGui"));

        return armorTransform;
	}

    private static void MoveToLayer(Transform root, int layer)
    {
        root.gameObject.layer = layer;
        foreach (Transform child in root)
        {
            MoveToLayer(child, layer);
        }
    }
	
	private static Vector3 GetRotation(Model.Armor armor)
	{
		switch (armor.armorType) 
        {
            case Model.Armor.Type.Lance:
                return new Vector3(345, 90, 0);
            case Model.Armor.Type.Horse:
                return new Vector3(0, 0, 27);
            case Model.Armor.Type.Shield:
                return new Vector3(0, 90, 0);
            case Model.Armor.Type.Legs:
                return new Vector3(0, 0, 260);
            default:
                return new Vector3(0, 0, 90);
        }
	}
	
	private static Vector3 GetScale(Model.Armor armor)
	{
        switch (armor.armorType)
        {
            case Model.Armor.Type.Lance:
                return new Vector3(-6, 6, 5);

            case Model.Armor.Type.Legs:
                return new Vector3(-14, 14, 14);

            case Model.Armor.Type.Horse:
                return new Vector3(-3.5f, 3.5f, 3.5f);

            case Model.Armor.Type.Shield:
                return new Vector3(-12, 12, 12);

            case Model.Armor.Type.Helm:
                return new Vector3(-16, 16, 16);

            case Model.Armor.Type.Chest:
                // Ninja chests and samurai chests above level 4 use their own scale here, and
                // their own position below.
                if (armor.career == "ninja" || (armor.career == "samurai" && armor.level > 4))
                {
                    return new Vector3(-10, 11, 14);
                }
                return new Vector3(-16, 16, 16);

            case Model.Armor.Type.Shoulder:
                return new Vector3(-19, 19, 19);

            default:
                return new Vector3(-16, 16, 16);
        }
	}
	
	private static Vector3 GetPosition(Model.Armor armor)
	{
		switch (armor.armorType) 
        {
            case Model.Armor.Type.Horse:
                return new Vector3(1, 4, 0);

            case Model.Armor.Type.Lance:
                return new Vector3(-17, -8, 3);

            case Model.Armor.Type.Helm:
                // Only normal-career helms under level 5 are shifted 9 units along X.
                if (armor.career == "normal" && armor.level < 5)
                {
                    return new Vector3(9f, -4, 3.8f);
                }
                return new Vector3(0, -4, 3.8f);

            case Model.Armor.Type.Legs:
                return new Vector3(-5, 17, -4);

            case Model.Armor.Type.Shield:
                return new Vector3(0, 1, 1.1f);

            case Model.Armor.Type.Chest:
                if (armor.career == "ninja" || (armor.career == "samurai" && armor.level > 4))
                {
                    return new Vector3(0, 7f, -1);
                }
                return new Vector3(0, -7f, -1);

            case Model.Armor.Type.Shoulder:
                return new Vector3(-5, 4, 20);

            default:
                return new Vector3(0, 0, 0);
        }
	}
	
	
	/// <summary>
	/// Each action assumes the item sits three levels below the receiving object, which gets the
	/// GoodsProvider.Item as the message argument.
	/// </summary>
	public void OnBuy() {
		OnItemSelected();
		transform.parent.parent.parent.SendMessage("OnBuy", item);	
	}
	
	public void OnSell() {
		OnItemSelected();
		// Selection happens even for a locked item; only the sell message is withheld.
		if (!item.armor.isLocked)
			transform.parent.parent.parent.SendMessage("OnSell", item);
	}

	public void OnEquip() {
		OnItemSelected();
		transform.parent.parent.parent.SendMessage("OnEquip", item);
	}
	
	public void DestroySelection() {
		Destroy(backgroundSelected);
	} 
	
	public void OnItemSelected() {
		// The search includes this item itself, so every item under the same parent loses its
		// highlight before the new one is made.
		foreach (ControlShopItem shopItem in transform.parent.GetComponentsInChildren(typeof(ControlShopItem))) {
			shopItem.DestroySelection();
		}
		
		if (backgroundSelected != null) {
			Destroy(backgroundSelected);
		}

		// Until the first armor purchase, selecting a lance points its tutorial target at the
		// buy-button tutorial step.
		if (!TutorialManager.IsArmorBougthOnce() && item.armor.armorType == Model.Armor.Type.Lance)
		{
			var button_tutorial = GetComponentInChildren<TutorialTarget>();

			if (button_tutorial != null)
			{
				button_tutorial.tutorKey = "tutorial_armor_buy_button";
			}
		}

		GameObject prefab = backgroundSelectedPrefab;

        // Epic and set items use the unique highlight, falling back to the normal one with an
        // error log when it is not assigned.
        if (item.quality == GoodsProvider.Item.Quality.Epic || item.quality == GoodsProvider.Item.Quality.SetDarkKing || item.quality == GoodsProvider.Item.Quality.SetNecromancer)
        {
            prefab = backgroundSelectedPrefabUnique;
            if (prefab == null)
            {
                Debug.LogError("backgroundSelectedPrefab is null!!!");
                prefab = backgroundSelectedPrefab;
            }
        }
		
		backgroundSelected = (GameObject)Instantiate(prefab);
		Utils.SetParent(backgroundSelected.transform, transform);
		transform.parent.parent.parent.SendMessage("OnItemSelected", item);
		
		// Needs a ControlDialogProfileView in the scene; it receives the armor to try on.
		ControlDialogProfileView profileView = (ControlDialogProfileView)FindObjectOfType(typeof(ControlDialogProfileView));
		profileView.SendMessage("TryOnArmor", item.armor);
	}
    public void SetStatsSize(float size)
    {
        // Valid only after Init has created the stats panel.
        stats.transform.localScale = new Vector3(size, size, size);
    }
}
