/*
 * Runs the player's profile screen: Awake creates the profile view from a prefab, and later calls
 * swap shop, titles and career dialogs in as child instances of this game object. Every shop opens
 * through ShowShopsDialog, which replaces any open shop dialog with a new one and then applies a
 * per-shop init action. CloseShopsDialog is the one exit for shops, and it raises
 * onShopDialogClosed before the dialog closes. The private handlers at the end send named events
 * on to these show and close methods.
 */
using UnityEngine;

/// <summary>
/// Контрол диалога профиля игрока
/// </summary>
public class ControlDialogProfileSelector:ControlNavigationDialogItem
{
    /// <summary>
    /// Receives the currentShopDialog value of the shop dialog that is being closed.
    /// </summary>
    public delegate void OnShopDialogClosed(string shopDialog);

    public ControlDialogProfileView dialogProfilePrefab;
    public ControlDialogCareerMenuBase careerMenuPrefab;
    public ControlDialogShopsModal shopsDialogPrefab;
    public ControlDialogTitles titlesDialogPrefab;
    public TopBarStats topBarPrefab;

    protected ControlDialogProfileView profileDialog = null;
    protected ControlDialogShopsModal shopsDialog = null;
    private ControlDialogTitles titleDialog = null;

    /// <summary>
    /// The event is static, so all instances share one subscriber list; ControlDialogProfileView
    /// subscribes in Awake and unsubscribes in OnDestroy.
    /// </summary>
    public static event OnShopDialogClosed onShopDialogClosed;

    public override void Awake()
    {
        base.Awake();
        ShowProfileDialog();
    }

    public override void SendToBack()
    {
        base.SendToBack();

        Log.TODO("TODO check if no need - remove this");

        // Searches the whole scene, not only this hierarchy; if no magic shop selector is found,
        // the layout save is skipped.
        var selector = (ControlDialogMagicShopSelector)GameObject.FindObjectOfType(typeof(ControlDialogMagicShopSelector));

        if (selector != null)
        {
            selector.SaveAbilitiesLayout();
        }
    }

    protected void ShowProfileDialog()
    {
        // Both existing dialogs are closed first, so only one profile view and no shop dialog
        // remain once the new view appears.
        CloseCurrentDialog();
        CloseShopsDialog();
        profileDialog = (ControlDialogProfileView)dialogProfilePrefab.CreateInstance(gameObject);
    }

    protected void ShowTitlesDialog()
    {
        CloseShopsDialog();

        if (titleDialog == null)
        {
            titleDialog = (ControlDialogTitles)titlesDialogPrefab.CreateInstance(gameObject);
        }
    }

    protected void ShowTitlesDialogFromFlag()
    {
        CloseShopsDialog();
        if (titleDialog == null)
        {
            titleDialog = (ControlDialogTitles)titlesDialogPrefab.CreateInstance(gameObject);
        }
        if (titleDialog != null)
        {
            // Sets the cancel event to the name of this class's OnCloseProfile handler; the plain
            // ShowTitlesDialog path leaves that name unchanged.
            titleDialog.eventNameCancel = "OnCloseProfile";
        }
    }

    protected void ShowCareerMenu()
    {
        string url = ServerGameSettings.getCareerShopUrl();

        // The career menu is created only inside this success callback, once the server response
        // has arrived, and is initialised with that response.
        ServerQuery.SuccessAction<ControlDialogCareerMenuServer.Response> onSuccess = (response, async) =>
        {
            ControlDialogCareerMenuServer dialog = (ControlDialogCareerMenuServer)careerMenuPrefab.CreateInstance(gameObject);
            dialog.Init(response);
        };

        StartCoroutine(CD.serverQuery.GetResponse<ControlDialogCareerMenuServer.Response>(url, onSuccess));
    }

	public void ShowShopsDialog(System.Action<ControlDialogShopsModal> initProc)
    {
		CloseShopsDialog();
		// CloseShopsDialog has just set the field to null, so this check always passes and a fresh
		// instance is created on each call.
		if (shopsDialog == null) {
			shopsDialog = (ControlDialogShopsModal)shopsDialogPrefab.CreateInstance(gameObject);
		}
        // initProc picks the shop tab the new dialog shows, for example OnMagicShop when called
        // from ShowMagicShop.
        initProc(shopsDialog);
	}

    public void CloseShopsDialog()
    {
		if (shopsDialog)
        {
            Log.TODO("Some kind of hack TODO refactorng");
            // Subscribers are notified before CloseDialog runs, while
            // shopsDialog.currentShopDialog can still be read.
            if (onShopDialogClosed != null)
            {
                onShopDialogClosed(shopsDialog.currentShopDialog);
            }
			shopsDialog.CloseDialog();
			shopsDialog = null;
		}
	}

    protected void ShowMagicShop()
    {
        ShowShopsDialog((s) => s.OnMagicShop());
    }

    protected void ShowArmorShop()
    {
        ShowShopsDialog((s) => s.OnArmorShop());
    }

    protected void ShowArmorShopAfterDefeatBattle()
    {
        ShowShopsDialog((s) => s.OnArmorShopAfterDefeatBattle());
    }

    protected void ShowInventoryShop()
    {
        ShowShopsDialog((s) => s.OnInventory());
    }

    protected void ShowBuffShop()
    {
		ShowShopsDialog((s) => s.OnBuffShop());
	}

    protected void ShowInventory()
    {
		ShowShopsDialog((s) => s.OnInventory());
	}

	#region Events
    protected void CloseCurrentDialog()
    {
        if (profileDialog)
        {
            profileDialog.CloseDialog();
            profileDialog = null;
        }
    }

    /// <summary>
    /// Nothing in this class calls these private handlers; OnSelectTitle, OnChangeClass,
    /// OnAmuletsShop and OnReturn match event names that ControlDialogProfileView raises. Here the
    /// shops close first, so onShopDialogClosed fires before the scene closes.
    /// </summary>
    private void OnCloseProfile()
    {
        CloseShopsDialog();
        CD.OnCloseCurrentScene();
    }

    private void OnChangeClass()
    {
        this.ShowCareerMenu();
    }

    private void OnSelectTitle()
    {
        this.ShowTitlesDialog();
    }

    private void OnSelectTitleFromFlag()
    {
        this.ShowTitlesDialogFromFlag();
    }

    private void OnCloseFaceSelector()
    {
    }

    private void OnMagicShop()
    {
        this.ShowMagicShop();
    }

    private void OnAmuletsShop()
    {
        this.ShowBuffShop();
    }

    private void OnReturn()
    {
        CloseShopsDialog();
    }

    private void OnArmorShop()
    {
        this.ShowArmorShop();
    }

    private void OnArmosShopAfterDefeatBattle()
    {
        this.ShowArmorShopAfterDefeatBattle();
    }

    private void OnNickUpdated()
    {
    }
    #endregion
}
