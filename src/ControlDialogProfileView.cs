/*
 * Shows the player's knight, title icon, career shield and stats, and rebuilds them each time
 * CD.updatePlayer fires. Some button handlers act locally: face selection, nickname editing, the
 * history list and going back. The others pass a named event through RaiseEvent, and
 * ControlDialogProfileSelector answers it by opening shops, titles or the career menu. When the
 * scene changes to the profile screen, it checks whether the first-visit face or nickname step is
 * due. Subscriptions made in Awake are removed in OnDestroy, which matters because
 * onShopDialogClosed is static.
 */
using UnityEngine;
using Model;

/// <summary>
/// Контрол отображения профиля персонажа
/// </summary>
public class ControlDialogProfileView : ControlDialog
{
    public ControlDialogSelectFace dialogSelectFacePrefab;
    public KnightView knightView;
    public GameObject knightAnimationsPrefab = null;
    public PlayerStatsBar playerStats;
    public DialogEditNick editNickPrefab;
    public TutorialBase tutorClassPrefab;
    
    private DialogEditNick editNick;
    public ControlDialogPrizeOfflineList offlineListPrefab;

    public GameObject flag;
    public GameObject titleIcon;
    public GameObject careerIcon;

    private ControlDialogSelectFace selectFaceDialog;

    void Awake()
    {
        CD.updatePlayer += UpdateControls;
        ControlDialogProfileSelector.onShopDialogClosed +=
            OnShopClosed;
        CD.onSceneChanged += OnSceneChange;
    }

    protected void OnSceneChange(ScreenType toScene)
    {
        if (toScene == ScreenType.profile)
        {
            OnCheckProfileTutorial();
        }
    }

    void Start()
    {
        base.Start();
		
        // The colour components are written on a 0–255 scale and divided by 255 into Unity's 0–1
        // range.
        Utils.SetMaterialColor(flag, new Color(0f/255f, 165f/255f, 55f/255f, 255f/255f));
        UpdateControls();
        Analytics.Instance.google.LogScreen("Profile");
    }

    void OnHistory()
    {
        var history = (ControlDialogPrizeOfflineList) Instantiate(offlineListPrefab);
        history.transform.parent = transform;
        var pos = history.transform.position;
        // Keeps the list's x and y, but sets its z to 30 less than this dialog's z.
        history.transform.position = new Vector3(pos.x, pos.y, transform.position.z - 30);
        history.Init();
    }

    void OnDestroy()
    {
        CD.updatePlayer -= UpdateControls;
        ControlDialogProfileSelector.onShopDialogClosed -=
            OnShopClosed;
        CD.onSceneChanged -= OnSceneChange;
    }

    void OnCheckProfileTutorial()
    {
        // Face selection comes first. The nickname prompt is reached only after the first face
        // change is complete, and the editNick == null check stops a second prompt from being
        // created.
        if (!TutorialManager.IsAllTutorialShown() && !CD.HasBattleScene())
        {
            if (!CD.player.personalSettings.IsCompleteFirstChangeFace() && !TutorialManager.IsProfileTutorialShown())
            {
                ShowSelectFaceDialog();
            }
            else if (!CD.player.personalSettings.IsCompleteFirstChangeName() && editNick == null && !TutorialManager.IsProfileTutorialShown())
            {
                OnChangeName();
            }
        }
    }

    protected void UpdateControls()
    {
        Model.Knight knight = CD.player.GetKnight();
        // The knight model's level is copied from the experience level before the view is built.
        knight.knightLevel = CD.player.experience.level;

        titleIcon.transform.DestroyAllChildren();
        // With no title, the icon is still loaded from "DefaultIcon", but its container is then
        // hidden.
        var titleImageName = CD.player.title != null ? CD.player.title.icon : "DefaultIcon";
        var titleButton = TitleItemButton.LoadTittle(titleImageName, true);
        if (titleButton != null)
        {
            Utils.SetParent(titleButton.transform, titleIcon.transform);
        }

        if (CD.player.title != null)
        {
            titleIcon.SetActive(true);
        }
        else
        {
            titleIcon.SetActive(false);
        }


        // The shield texture index runs 1 to 4 in steps of five levels: level 1 gives (0/5)%4+1 =
        // 1, level 12 gives (11/5)%4+1 = 3, and level 21 wraps back to 1.
        careerIcon.renderer.material.SetTexture("_MainTex", (Texture) Resources.Load("Textures/HighRes/Armors/"+CD.player.career+"/Shield"+((CD.player.knight.level-1)/5%4+1)));
        
        // Old children are destroyed before Create, so repeated updates do not pile up knight
        // models.
        knightView.transform.DestroyAllChildren();
        knightView.Create(knight);

        Utils.ChangeLayersRecursively(knightView.transform, "Gui");
    }



    void OnChangeFace()
    {
        ShowSelectFaceDialog();
    }

    protected void ShowSelectFaceDialog()
    {
        // Any open face selector is destroyed immediately, so only one exists at a time.
        if (selectFaceDialog != null)
        {
            DestroyImmediate(selectFaceDialog.gameObject);
        }

        selectFaceDialog = (ControlDialogSelectFace) dialogSelectFacePrefab.CreateInstance(gameObject);
        selectFaceDialog.Init();
    }

    void OnSelectTitle()
    {
        RaiseEvent(this, "OnSelectTitle");
    }

    void OnChangeClass()
    {
        RaiseEvent(this, "OnChangeClass");
    }

    void OnAmuletsShop()
    {
        RaiseEvent(this, "OnAmuletsShop");
    }

    void OnArmorShop()
    {
		RaiseEvent (this, "ShowArmorShop");
    }

    void OnInventoryShop()
    {
		RaiseEvent (this, "ShowInventoryShop");
    }

    /// <summary>
    /// Raises the same ShowArmorShop event as OnArmorShop, which matches the selector's protected
    /// method of that name.
    /// </summary>
    void OnArmorItemPressed()
    {
		RaiseEvent (this, "ShowArmorShop");
    }

	void OnMagicShop()
	{
		RaiseEvent (this, "ShowMagicShop");
	}

    void OnShopClosed(string shopName)
    {
    }

	void OnChangeName()
	{
		editNick = MonoBeahaviourExtension.Instantiate<DialogEditNick>(editNickPrefab);
		// The prompt is parented to this dialog's parent rather than to the dialog itself, and
		// gets the same handler, so its events go to the same receiver.
		editNick.transform.parent = this.transform.parent;
		editNick.handler = handler;
        editNick.ShowEnterNickNameDialog();
	}

    void OnBack()
    {
		// The tutorial check gets the map view found in the scene before the profile scene closes.
		TutorialManager.GetInstance().Check((ControlDialogMapView)FindObjectOfType(typeof(ControlDialogMapView)));
		CD.OnCloseCurrentScene();
    }

	void ShowChangeClassTutorial()
	{
		TutorialBase tutor = (TutorialBase)Instantiate(tutorClassPrefab);		
		tutor.handler = gameObject;
		Utils.SetParent(tutor.transform, transform);		
	}
	
	public void OnReturn()
	{
		RaiseEvent(this, "OnReturn");
	}

    protected void RefreshKnightView()
    {
        Model.Knight knight = CD.player.GetKnight();
        knight.knightLevel = CD.player.experience.level;

        knightView.transform.DestroyAllChildren();
        knightView.Create(knight);
		
		// Unlike UpdateControls, which uses the "Gui" layer, this method and TryOnArmor move the
		// knight to the "EZGui" layer.
		Utils.ChangeLayersRecursively(knightView.transform, "EZGui");

    }

    protected void TryOnArmor(Model.Armor armor)
    {
        Model.Knight knight = CD.player.GetKnight();
        knight.knightLevel = CD.player.experience.level;

        knightView.TryOnArmor(armor);

		Utils.ChangeLayersRecursively(knightView.transform, "EZGui");
    }
}
