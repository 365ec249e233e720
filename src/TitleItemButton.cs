/*
 * Shows one title as a list row. It shows the icon, with locked titles faded, the stat bonuses
 * worked out from the player's stats, the unlock progress, and a use/un-use toggle. Init must be
 * called first: it stores the title, hooks list input and builds the icon and stats, and
 * UpdateState then refreshes every visual from the title's isUsed and isAccessible flags. Pressing
 * the row shows a selection marker, after first clearing the markers of all sibling rows through
 * the parent TitleBar. The use button sends a title-select request to the server, and on success
 * updates the flag and raises OnUseTitle or OnUnUseTitle to the handler. The same button switches
 * its target method between use and un-use, so it acts as a toggle.
 */
using Model;
using UnityEngine;
using static Lobby;

public class TitleItemButton : Control
{
    public StatsSmall statsPrefab;
    protected StatsSmall stats;

    public GameObject background;
    public GameObject activeBackground;
    public GameObject iconChecked;
    public GameObject itemSelectedPrefab;
    protected GameObject itemSelected;
    public GameObject icon;

    public SpriteLabel caption;

    public TutorialTarget tutorTarget;

    public Title title;

    public GameObject lockIcon;
    public UISlider slider;
    public SpriteText info;
    public SpriteText progress;
    public UIButtonCustom buttonUse;
    public UIButtonCustom buttonState;
    public UIButtonCustom statementOfUse;
    public SpriteLabel statementText;

    private UIButtonCustom clickBtn;
    private UIListItem listItem;

    public void Init(Title title)
    {        
        // Stored so that OnClick can send a synthetic input to the row's button.
        clickBtn = GetComponentInChildren<UIButtonCustom>();

        listItem = GetComponent<UIListItem>();
        // Removed again in OnDestroy, so the list item does not keep a delegate to a destroyed
        // row.
        listItem.AddInputDelegate(OnListItemUpdate);
        
        caption.Text = title.caption;
        this.title = title; 
        

        // icon 

        icon.transform.DestroyAllChildren();
        // Locked titles load the "_disabled" icon variant. If no matching prefab is found, the
        // icon slot stays empty.
        GameObject iconGameObject = LoadTittle(title.icon, title.isAccessible);
        if (iconGameObject != null)
        {
            Utils.SetParent(iconGameObject.transform, icon.transform);
        }
        
        // stats

        if (stats != null)
        {            
            // Removes stats left from an earlier Init before new ones are created.
            DestroyImmediate(stats.gameObject);
        }
        
        stats = MonoBeahaviourExtension.Instantiate(statsPrefab);
        stats.shortFormat = true;
        stats.transform.parent = transform;
        stats.transform.localPosition = new Vector3(-51f, 5f, -1f);
        // Attack bonus is a percentage of the average attack. For example, a bonus of 10 with
        // attack 40–60 gives 10 × 50 / 100 = 5.
        stats.attackDestroyed = Mathf.RoundToInt(title.statBonus.attack * ((CD.player.stats.attackMax + CD.player.stats.attackMin) / 2f) / 100f);
        // HP and armor bonuses are percentages of the player's values. For example, a bonus of 5
        // with 300 hp gives 15. Crit is taken directly, only rounded.
        stats.healthDestroyed = Mathf.RoundToInt(title.statBonus.hp * (CD.player.stats.hp / 100f));
        stats.blockDestroyed = Mathf.RoundToInt(title.statBonus.armor * (CD.player.stats.armor / 100f));
        stats.critDestroyed = Mathf.RoundToInt(title.statBonus.crit);
        
        UpdateState();
        
        stats.GetComponent<LayoutGridSorted>().Refresh();
        
        Utils.SetMaterialColor(activeBackground, new Color(0, 0.64705882352941f, 0, 0), false);
    }

    public void SetActive(bool active)
    {
        if (active)
        {
            if (itemSelected == null)
            {
                // Needs handler to be a TitleBar, so SetActive(true) only works once the bar has
                // set the handler.
                handler.GetComponent<TitleBar>().SetInactiveAll();

                itemSelected = (GameObject)Instantiate(itemSelectedPrefab);
                itemSelected.transform.parent = transform;
                itemSelected.transform.localPosition = new Vector3(13.2f, 30.4f, -0.7f);
            }
        }
        else
        {
            Destroy(itemSelected);
        }
    }

    public static GameObject LoadTittle(string name, bool isAccessible)
    {
        string iconName = name;
        if (!isAccessible)
        {
            iconName = name + "_disabled";
        }

        // The path is "Prefabs/TitleIcons/" plus the icon name. The method returns null when
        // nothing is found at that path.
        Object prefab = Resources.Load("Prefabs/TitleIcons/" + iconName);
        if (prefab)
        {
            GameObject iconObject = (GameObject)Instantiate(prefab);
            if (!isAccessible)
            {
                // A locked icon is drawn at half alpha.
                Utils.SetMaterialColor(iconObject, new Color(1, 1, 1, 0.5f), false);
            }
            return iconObject;
        }

        return null;
    }

    private void OnDestroy()
    {
        listItem.RemoveInputDelegate(OnListItemUpdate);
    }

    void OnListItemUpdate(ref POINTER_INFO ptr)
    {
        // The marker shows while the row is pressed and is removed on release, whether the pointer
        // is over the row or off it.
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS)
        {
            SetActive(true);
        }
        else if (ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE || ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE_OFF)
        {
            SetActive(false);
        }
    }

    public Title GetTitle()
    {
        return title;
    }

    public void UpdateState()
    {
        // The check mark follows isUsed, and the lock icon is shown only while the title is
        // locked.
        iconChecked.gameObject.SetActiveRecursively(title.isUsed);
        
        lockIcon.gameObject.SetActiveRecursively(!title.isAccessible);
        if (title.isAccessible)
        {
            activeBackground.SetActive(true);
            background.SetActive(false);
            
            slider.gameObject.SetActive(false);
            
            ShowButtonUse();
            
            if (title.isUsed)
            {
                SetButtonUsed();
            }
            else
            {
                SetButtonUnused();
            }            
        }
        else
        {
            activeBackground.SetActive(false);
            background.SetActive(true);
            
            HideButtonUse();            
        }

        if (title.isAccessible)
        {   
            slider.Value = 1;
            slider.Text = string.Empty;
        }
        else
        {
            // Progress is clamped so it never divides by zero. currentAmount is taken as at least
            // 0 and amount as at least 1. For example, 3 of 10 gives 0.3 and "3 / 10". An amount
            // of 0 divides by 1.
            slider.Value = ((title.currentAmount < 0) ? 0f : title.currentAmount) / ((title.amount < 1) ? 1f : title.amount);
            slider.Text = ((title.currentAmount < 0) ? 0f : title.currentAmount) + " / " + ((title.amount < 1) ? 1 : title.amount);
        }

        info.Text = title.description;
        // The unlock hint is shown only while the title is locked.
        progress.Text = (title.isAccessible) ? string.Empty : title.lockedDescription;
    }

    private void OnEnable()
    {
        // OnEnable can run before Init has set a title, so there is nothing to refresh yet.
        if (title == null)
        {
            return;
        }

        UpdateState();
    }
    
    public void OnClick()
    {   
        // Raises the select event first, then sends a default POINTER_INFO to the row's button and
        // shows the marker.
        RaiseEvent(this, "OnSelectTitle");

        if (clickBtn != null)
        {
            POINTER_INFO pi = new POINTER_INFO();

            clickBtn.OnInput(ref pi);

            SetActive(true);
        }
    }

    public void ShowButtonUse()
    {
        buttonUse.gameObject.SetActive(true);
    }

    public void HideButtonUse()
    {
        buttonUse.gameObject.SetActive(false);
    }

    public void OnUseTitle()
    {
        ServerQuery.SuccessAction<SelectTitleResponse> onSuccess = (response, caller) =>
        {
			TutorialManager.SetTitleOnce();

            // A reward box is shown only when the server grants gold or crystals. Its event names
            // are cleared, and it is drawn in front and scaled in from almost zero.
            if (response.reward.crystals != 0 || response.reward.gold != 0)
            {
                DialogMessageBox messageBox = DialogMessageBox.ShowRewardMessage(CD.Get.gameObject, 
                    Locale.T("title_reward_message"), 
                    new Model.Price(response.reward.gold, response.reward.crystals),
                    Locale.T("prize_reward_caption"));
                messageBox.transform.position = new Vector3(messageBox.transform.position.x, messageBox.transform.position.y, -70);
                iTween.ScaleFrom(messageBox.gameObject, new Vector3(0.01f, 0.01f, 0.01f), 1);
                messageBox.eventName = string.Empty;
                messageBox.eventNameCancel = string.Empty;
            }

            // The flag is set only after the server confirms. The raised event then lets the
            // dialog clear other used titles.
            title.isUsed = true;
            
            RaiseEvent(this, "OnUseTitle");
            
            SetButtonUsed();
			
			// These two title names also reset the magic shop provider, both when used and when
			// un-used.
			if( title.name == "SpecialSet1" || title.name == "SpecialSet2")
			{
				ShopProviders.magicShop().Reset();
			}
        };

        string downloadUrl = ServerGameSettings.getTitleSelectUrl(title.name);
        CD.Get.StartCoroutine(CD.serverQuery.GetResponse(downloadUrl, onSuccess));
    }

    private void UnUseTitle()
    {
        ServerQuery.SuccessAction<SelectTitleResponse> onSuccess = (response, caller) =>
        {
            title.isUsed = false;
            RaiseEvent(this, "OnUnUseTitle");
            SetButtonUnused();
            
			if( title.name == "SpecialSet1" || title.name == "SpecialSet2")
			{
				ShopProviders.magicShop().Reset();
			}
        };

        // Un-using sends the select request with "empty_title" in place of a title name.
        string downloadUrl = ServerGameSettings.getTitleSelectUrl("empty_title");
        CD.Get.StartCoroutine(CD.serverQuery.GetResponse(downloadUrl, onSuccess));
    }

    private void OnClickEmpty()
    {
        
    }
    
    private void SetButtonUnused()
    {
        statementOfUse.defaultControlState = UIButton.CONTROL_STATE.NORMAL;
        statementOfUse.SetControlState(UIButton.CONTROL_STATE.NORMAL);

        buttonState.defaultControlState = UIButton.CONTROL_STATE.NORMAL;
        buttonState.SetControlState(UIButton.CONTROL_STATE.NORMAL);

        statementText.Text = Locale.T("dialog_titles__use_button");

        // Points the shared use button back at OnUseTitle. SetButtonUsed points it at UnUseTitle,
        // which makes the button a toggle.
        buttonUse.methodToInvoke = "OnUseTitle";
    }

    private void SetButtonUsed()
    {
        // A used title shows both status buttons as disabled, and the label changes to the un-use
        // text.
        statementOfUse.defaultControlState = UIButton.CONTROL_STATE.DISABLED;
        statementOfUse.SetControlState(UIButton.CONTROL_STATE.DISABLED);

        buttonState.defaultControlState = UIButton.CONTROL_STATE.DISABLED;
        buttonState.SetControlState(UIButton.CONTROL_STATE.DISABLED);

        statementText.Text = Locale.T("dialog_titles__unuse_button");

        buttonUse.methodToInvoke = "UnUseTitle";
    }


    /// <summary>
    /// Server reply to a title-select request. Only the reward amounts are read here.
    /// </summary>
    public class SelectTitleResponse
    {
        public PlayerProfile playerProfile;
        public Reward reward;
    }
}
