/*
 * Runs the magic shop dialog: one AbilitiesGroup per ability type, laid out side by side one
 * screen width apart inside groupsContainer, with tab buttons that move the container to the
 * chosen group. Selecting an ability fills the title, description, picture, pack amount and price
 * from the MagicShopProvider. Holding the up or down arrow changes the amount with auto-repeat.
 * Buying goes through the provider and then equips and refreshes the groups. Init must run first,
 * because it sets the provider, the groups and the per-type name arrays used by nearly every other
 * method.
 */
using UnityEngine;

using Model;
using static Model.Abilities;

public class ControlDialogAbilitiesGroupContainer : ControlDialog
{
	public AbilitiesGroup groupPrefab;
	AbilitiesGroup[] groups;
	
	public SpriteLabel title;
	
	public UIButtonCustom[] tabButtons ;
	public GameObject groupsContainer;
	
	int activeGroup = 0;
	string[] typesOfAbility = Abilities.GetAbilitiesTypes();
	string[] []abilityNames;
	
	MagicShopProvider magicShopProvider;
	
	public GameObject buyDescription;
	
	public Price price;
	public LayoutGrid priceLayer;
	
	public AudioClip buySound;
	
	public SpriteLabel abilityTitle;
	public SpriteLabel abilityPackSize;
	
	public GameObject infoPicture;
	public SpriteLabel infoDescription;
	public GameObject locked;
	public SpriteLabel lockedDescr;
	private Ability ability;
	protected string abilityName;
	
	protected MagicShopProvider.Item item;
	
	public UIButton upArrow;
	public UIButton downArrow;
	
	private int currentAmount;
	
	private bool upButtonPress = false;
	private bool downButtonPress = false;
	
	private float time = 0f;
	private float nextTime = 0f;
	
	public override void Awake ()
	{   
		base.Awake();
		price.SetPrice(0, 0);
	}
	
	public void Init(MagicShopProvider provider, string[] careers)
	{
		magicShopProvider = provider;
		
		// Both arrays are indexed by position in typesOfAbility; a type with no ability names
		// leaves its abilityNames entry null.
		abilityNames = new string[typesOfAbility.Length][];
		groups = new AbilitiesGroup[typesOfAbility.Length];
		
		int tabNumber = 1;
		foreach (UIButtonCustom tabButton in tabButtons)
		{
			// Each tab gets its own Control that raises OnTab with the tab's zero-based index as
			// data, which OnTab parses back to a group index.
			tabButton.methodToInvoke = "RaiseEvent";
			
			Control control = tabButtons[tabNumber-1].gameObject.AddComponent<Control>();
			control.handler = this.gameObject;
			control.eventName = "OnTab";
			control.data = (tabNumber-1).ToString();
			
			tabButtons[tabNumber-1].scriptWithMethodToInvoke = control;
			// Tab index 2 is hidden when the SamuraiAndNinjaClasses feature is off.
			if ( !FeatureUpdateManager.SamuraiAndNinjaClasses && (tabNumber-1)== 2)
				tabButtons[tabNumber-1].gameObject.SetActiveRecursively(false);
			tabNumber++;
		}
	
		for (int i = 0; i < typesOfAbility.Length; i++)
		{
			AbilitiesGroup abilitiesGroup = (AbilitiesGroup)Instantiate(groupPrefab);
			Utils.SetParent(abilitiesGroup.transform, groupsContainer.transform);
			groups[i] = abilitiesGroup;
			
			if(Abilities.GetAbilityNamesByType(typesOfAbility[i])!=null)
			{
				abilityNames[i] = Abilities.GetAbilityNamesByType(typesOfAbility[i]);
				abilitiesGroup.Init(abilityNames[i], magicShopProvider);
			}
		}
		groups[GetActiveGroup()].SelectAbility(0);
		
		Vector3 pos = groupsContainer.transform.position;
		pos.x = Screen.width/Utils.unitSize;
		groupsContainer.transform.position = pos;
	
		for (int i = 0; i < groups.Length; i ++)
		{
			pos = groups[i].transform.localPosition;
			// Group i sits i screen widths to the right. MoveToActiveGroup shifts the container
			// left by the same amount, so the active group lands at x 0.
			pos.x = Screen.width * i /Utils.unitSize;
			pos.z = groups[i].transform.localPosition.z;
			groups[i].transform.localPosition = pos;
		}
		
		// A saved tab outside the current type count falls back to the first group.
		activeGroup = (LoadTab()<typesOfAbility.Length) ? LoadTab() : 0;
		title.Text = Locale.T("magic_shop__"+typesOfAbility[GetActiveGroup()]);
		SetVisible(IsActive());
		
		ShowAbility(Abilities.GetAbilityNamesByType(typesOfAbility[GetActiveGroup()])[0]);
        CD.SceneChange(ScreenType.magicShop);
	}
	
	public void UpdateAbilities()
	{
		for (int i = 0; i < typesOfAbility.Length; i++)
		{
			groups[i].UpdateAbilities();	
		}
	}
	
	public int GetGroupCount() 
	{
		if (groups != null)
			return groups.Length;
		return 0;
	}
	
	public int GetPositionOfGroup(string nameOfGroup)
	{
		for (int i = 0; i < typesOfAbility.Length; i++ )
		{
			if (typesOfAbility[i] == nameOfGroup)
				return i;
		}
		return -1;	
	}
	
	public int GetActiveGroup()
	{
		return activeGroup;
	}
	
	public bool IsActive()
	{
		return activeGroup != -1;
	}
	
	public void SetVisible (bool visible)
	{
		// Hiding is stored as activeGroup -1. For that value MoveToActiveGroup shifts the
		// container one screen width to the right and enables every tab.
		activeGroup = visible ? activeGroup : -1;
		MoveToActiveGroup();
	}
	
	public void SelectAbility (int i)
	{
		// Takes a zero-based index within the active group; SelectAbility1 to SelectAbility8 map
		// to indexes 0 to 7.
		data = abilityNames[activeGroup][i];
		groups[GetActiveGroup()].SelectAbility(i);
		ShowAbility(Abilities.GetAbilityNamesByType(typesOfAbility[GetActiveGroup()])[i]);
		RaiseEvent(this, "SelectAbility");
	}
	
	public void SelectAbilityByName(string name)
	{	
		data = name;
		// Switching group saves the tab and selects index 0 first; the next line then replaces
		// that with the named ability's position.
		SetActiveGroup(GetPositionOfGroup(Abilities.GetAbilityTypeByName(name)));
		groups[GetActiveGroup()].SelectAbility(Abilities.GetAbilityPositionByName(name));
		ShowAbility(name);
		RaiseEvent(this, "SelectAbility");
	}
	
	public void SelectAbilityByNameColored(string name)
	{	
		groups[GetActiveGroup()].SelectAbility(Abilities.GetAbilityPositionByName(name));
	}
	
	
	public void SelectAbility1 ()
	{
		SelectAbility(0);
	}
	
	public void SelectAbility2 ()
	{
		SelectAbility(1);
	}
	
	public void SelectAbility3 ()
	{
		SelectAbility(2);		
	}
	
	public void SelectAbility4 ()
	{
		SelectAbility(3);
	}
	
	public void SelectAbility5 ()
	{
		SelectAbility(4);
	}
	
	public void SelectAbility6 ()
	{
		SelectAbility(5);
	}
	
	public void SelectAbility7 ()
	{
		SelectAbility(6);		
	}

	public void SelectAbility8 ()
	{
		SelectAbility(7);		
	}
	
	public void SetActiveGroup(int groupIndex)
	{
		// Saves the index before it is applied, so a -1 passed here is also persisted.
		SaveTab(groupIndex);
		
		activeGroup = groupIndex;
		SetVisible(IsActive());
		
		groups[GetActiveGroup()].SelectAbility(0);	
	}
	
	public static void SaveTab(int groupIndex)
	{
		Preferences prefs = CD.player.personalSettings.GetPrefs();
		Preferences tabNode = prefs.GetNode("MagicShopTab");
        tabNode.SetInt("Tab", groupIndex);
	}
	
	protected int LoadTab()
	{
		Preferences prefs = CD.player.personalSettings.GetPrefs();
		Preferences tabNode = prefs.GetNode("MagicShopTab");
		return tabNode.GetInt("Tab", 0);
	}
	
	public void SetActiveGroup(AbilitiesGroup abilitiesGroup)
	{
		for (int i = 0; i < groups.Length; i++) 
		{
			if (groups[i] == abilitiesGroup)
			{
				SetActiveGroup(i);
				break;
			}
		}
	}
	
	void MoveToActiveGroup()
	{
		float xOffset = Screen.width * activeGroup/Utils.unitSize;
	    // A time of 0 makes the move immediate; OnMoveComplete then raises OnGroupMoveComplete.
	    iTween.MoveTo(groupsContainer, iTween.Hash ("position", new Vector3 (-xOffset, 0, -18), "time", 0, "oncompletetarget", this.gameObject, "oncomplete", "OnMoveComplete"));
		if (tabButtons != null)
		{
			for (int i = 0; i < tabButtons.Length; i++)
			{
				UIButtonCustom buttonScript = tabButtons[i].transform.GetChild(0).GetComponent<UIButtonCustom>();
				
				if (buttonScript != null)
				{
					// The active tab and its child button are disabled so it cannot be pressed
					// again; every other tab goes back to normal.
					buttonScript.defaultControlState = (activeGroup == i) ? UIButton.CONTROL_STATE.DISABLED : UIButton.CONTROL_STATE.NORMAL;
					buttonScript.SetControlState(buttonScript.defaultControlState);
				}
				
				tabButtons[i].defaultControlState = (activeGroup == i) ? UIButton.CONTROL_STATE.DISABLED : UIButton.CONTROL_STATE.NORMAL;
				tabButtons[i].SetControlState(tabButtons[i].defaultControlState);
			}
		}
	}
		
	void OnMoveComplete()
	{
		RaiseEvent(this, "OnGroupMoveComplete");
	}
	
	void OnTab(Control ctr)
	{	
		SetActiveGroup(int.Parse(ctr.data));
		title.Text = Locale.T("magic_shop__"+typesOfAbility[GetActiveGroup()]);
		ShowAbility(Abilities.GetAbilityNamesByType(typesOfAbility[GetActiveGroup()])[0]);
	}
	
	public void ShowAbility (string name)
	{
		abilityName = name;
		abilityTitle.Text = Locale.T("ability_title__" +abilityName);

		ability =  magicShopProvider.abilities.Find(x => x.name == abilityName);
        if(ability == null)
        {
            // An ability missing from the provider's list is replaced by a placeholder, so pack
            // size and price lookups still have an ability to work with.
            ability = new Ability(abilityName,0,-1);
        }

		int packSize = Abilities.GetAbilityPackSize(ability.name);
		// Each newly shown ability resets the amount to its pack size. Example: priceGold 10 with
		// a pack of 5 shows 50 gold.
		currentAmount = packSize;
		abilityPackSize.Text = "" + packSize;
		infoDescription.Text = Locale.T("ability_description__" + abilityName);
		SetAbilityInfoPicture(name);
		
		item = magicShopProvider.abilitiesToBuy.Find(a => a.ability == name);
		
		price.gameObject.SetActiveRecursively(true);
		if (item != null)
		{
			price.SetPrice(item.priceGold*packSize, item.priceCrystals*packSize);	
		}
		else
		{
			price.SetPrice(0, 0);			
		}
		
		Refresh();
	
		bool visible = item != null && !item.locked;
		if (buyDescription != null)
		{
			buyDescription.SetActiveRecursively(visible);
		}
		locked.SetActiveRecursively(!visible);
	
		if(item != null && item.locked)
		{
			lockedDescr.Text = item.lockedDescription;
		}
	}

	protected void SetAbilityInfoPicture(string abilityName)
	{
		Utils.DestroyAllChildren(infoPicture.transform);
		string abilitiesPath = "Prefabs/AbilityInfos/" + abilityName;
		
		// Clears the previous picture, then loads the prefab named after the ability from
		// Resources/Prefabs/AbilityInfos.
		GameObject picture = (GameObject)Instantiate((GameObject)Resources.Load(abilitiesPath));
		Utils.SetParent(picture.transform, infoPicture.transform);
		picture.transform.localPosition = new Vector3(0, 0, -5);
		picture.transform.localScale = GetScale(abilityName);
	}

	Vector3 GetScale(string name)
	{
		// Samurai and ninja abilities use a uniform 0.7 scale; all others use 0.5, 0.5, 0.6.
		if(Abilities.GetAbilityCareerByName(name)=="samurai" || Abilities.GetAbilityCareerByName(name)=="ninja")
		{
			return new Vector3(.7f,.7f,.7f);
		}	
	    return new Vector3(.5f,.5f,.6f);
	}

	public void OnBuyAbility()
	{
		if (item == null)
			return;
        int packSize=Abilities.GetAbilityPackSize(ability.name);

        // Funds are checked against the unit price times the chosen amount, not the pack size.
        bool ok = Model.Price.checkEnoughMoney(new Model.Price(magicShopProvider.Gold, magicShopProvider.Crystals), 
                                new Model.Price(item.priceGold*currentAmount, item.priceCrystals*currentAmount), -65);

        if(ok)
        {
            AudioSourceWithFilts.PlayClipAtPoint(buySound, Vector3.zero);
            Buy(item, currentAmount);
        }
	}

	void Buy(MagicShopProvider.Item item, int amount)
	{
		// After a successful purchase, the bought ability is highlighted in its group and OnBack
		// equips and refreshes.
		magicShopProvider.Buy (item, amount, () => {
			SelectAbilityByNameColored(ability.name);			
            Log.Error("MAY BE BUG BECUASE BAD OLD IMPLEMENTATION");
			OnBack();
			
		});

	}

	public void OnReturn()
	{
	}
	
	public void OnBack()
	{
		// Equips with an empty callback, refreshes every group, and marks the magic purchase for
		// the tutorial.
		magicShopProvider.Equip (() => 
		{});
		UpdateAbilities();

		TutorialManager.SetMagicBougthOnce();
		TutorialManager.GetInstance().Check(this);
	}
	
	void Update () 
	{
		downButtonPress = false;
		upButtonPress = false;
		
		if ( downArrow.controlState == UIButton.CONTROL_STATE.ACTIVE )
            downButtonPress = true; 
		
		if ( upArrow.controlState == UIButton.CONTROL_STATE.ACTIVE )
			upButtonPress = true;
		
		// When neither arrow is held, the timer resets, so Update does not change the amount until
		// an arrow is held past 0.6 s.
		if ( !downButtonPress && !upButtonPress)
 		{ 
			time = 0f; 
			nextTime = 0.6f;
		}
		
		if ( time > nextTime ) 
 		{
			// Repeat intervals shorten the longer an arrow is held: 0.3 s until 2 s, 0.2 s until 3
			// s, 0.1 s until 5 s, then 0.05 s. Example: holding gives steps at about 0.6, 0.9 and
			// 1.2 s. If both arrows are held, both fire.
			if ( time < 2f )
				nextTime += 0.3f;
 			else if ( time < 3f ) 
			    nextTime += 0.2f;
			else if ( time < 5f ) 
			   nextTime += 0.1f;
 			else
			    nextTime += 0.05f;
			
            if(downButtonPress)
	        {
 			    OnDownAmount();
	        }
		
		    if(upButtonPress)
	        {
 			   OnUpAmount();
	        }
		}
		time += Time.deltaTime;
	}
	
	private void OnUpAmount()
	{
        if (item == null || item.locked)
        {
            return;
        }
        // The amount stops at 100 and the click sound plays only when it actually changes; the
        // label and price refresh either way.
        if (currentAmount < 100)
        {
            currentAmount += 1;
            upArrow.soundOnClick.Play();
        }

        abilityPackSize.Text = "" + currentAmount;
        SetPrice();
	}
	
	private void OnDownAmount()
	{
        if (item == null || item.locked)
        {
            return;
        }
        // The amount never goes below 1.
        if (currentAmount > 1)
        {
            currentAmount -= 1;
            downArrow.soundOnClick.Play();
        }

        abilityPackSize.Text = "" + currentAmount;
        SetPrice();
	}
	
	private void Refresh()
	{
        priceLayer.columnCount = 2;
        // The price grid uses two columns, dropping to one when there is no item or either unit
        // price is zero.
        if (item == null || item.priceGold == 0 || item.priceCrystals == 0)
        {
            priceLayer.columnCount--;
        }
		priceLayer.Refresh();
	}
	
	private void SetPrice()
	{
        if (item!=null)
        {
            // The shown price is always the unit price times currentAmount.
            price.SetPrice(item.priceGold * currentAmount, item.priceCrystals * currentAmount);
        }
        else
        {
            Debug.LogError("ControlDialogBuyAbility: item is null");
        }
		
        Refresh();
	}
}
