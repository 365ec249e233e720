using System;
using UnityEngine;

public class ControlDialog : Control
{		
    /// <summary>
    /// Hand-off state from LoadDialogLevel to the Awake of the root dialog in the scene being
    /// loaded. This allows one load in flight at a time.
    /// </summary>
    protected static Control loadingHandler;
    protected static Action<ControlDialog> loadingDelegate;
    protected static bool useOnEndLoadEvent = true;

    public delegate void OnChangeLoagingState();
    public static event OnChangeLoagingState onStartLoadLevel;
    public static event OnChangeLoagingState onEndLoadLevel;

	//This parameter holds the message that is raised to corresponded MonoBehavior.SendMessage()
	//when user activate cancel action (e.g. key "Back"/"Escape" was pressed)
	public string eventNameCancel = "OnReturn";
	
	public override void Awake ()
	{
		//skip callback, if this is not child of dialog 
		if (transform.parent == null && loadingHandler != null)
		{
			handler = loadingHandler.gameObject;
            transform.parent = loadingHandler.transform;
            loadingHandler = null;
			//load callback
            if (loadingDelegate != null)
            {
                loadingDelegate(this);
                // onEndLoadLevel fires only when a loading callback was supplied.
                if(useOnEndLoadEvent && onEndLoadLevel != null)
                    onEndLoadLevel();
           }
        }
		base.Awake();
	}
	
	//Raise the Control*Event on handler to notify them about event
	virtual protected void OnDialogOk(Control ctrl)
	{
        RaiseEvent();
        CloseDialog();
	}
	
	virtual protected void OnDialogCancel(Control ctrl)
	{
		RaiseEvent(this, eventNameCancel);	
		CloseDialog();
	}
	
	virtual protected void OnEvent(Control ctrl)
	{
		RaiseEvent(ctrl, eventName);
		CloseDialog();
	}
	
	//Close current dialog
	virtual public void CloseDialog()
	{
		OnDialogClose();
		// Nested dialogs are notified before this object is destroyed. This object is excluded
		// because it was notified just above.
		foreach (ControlDialog child in gameObject.GetComponentsInChildren<ControlDialog>())
			if (child != this)
				child.OnDialogClose();
		Destroy(gameObject);
	}
	
	virtual protected void OnDialogClose()
	{
	}
	
	virtual protected void OnDisable()
	{
		StopAllCoroutines();
	}

	/*Clone existing component on dialog.
	(dialog has not any prefab it is just container of components)
	It cannot be tune at Unity editor*/
	public Component InstantiateControl(Component original)
	{
		Component res = (Component)GameObject.Instantiate(original);
		// The copy is offset by this dialog's position before it is parented.
		res.transform.Translate(transform.position);
		res.transform.parent = transform;
		return res;
	}

    public ControlDialog CreateInstance()
    {
        return CreateInstance(this);
    }

    public ControlDialog CreateInstance(GameObject eventHandler)
	{
		ControlDialog dialog = CreateInstance(this, eventHandler);
		if (eventHandler != null)
			Utils.SetParent(dialog.transform, eventHandler.transform);
		return dialog;
	}

    public T CreateInstance<T>(GameObject eventHandler) where T : ControlDialog
    {
        return (T)CreateInstance(eventHandler);
    }

    public static ControlDialog CreateInstance(ControlDialog prefab)
    {
        return CreateInstance(prefab, null);
    }

    public static ControlDialog CreateInstance(ControlDialog prefab, GameObject eventHandler)
    {
        ControlDialog dialog = (ControlDialog)GameObject.Instantiate(prefab);
        dialog.handler = eventHandler;
        return dialog;
    }

    protected void LoadDialogLevel(string level, Action<ControlDialog> onDialogLoaded, bool useOnEndLoadEvent = true)
    {
        if (onStartLoadLevel != null)
            onStartLoadLevel();

        ControlDialog.useOnEndLoadEvent = useOnEndLoadEvent;
        loadingHandler = this;
        loadingDelegate = onDialogLoaded;
        // Materials are released before the scene changes.
        TextureLoader.DestroyMaterials();
        Application.LoadLevel(level);
    }
	
	public string LoadSetting(string settingName)
	{
		//Не надо здесь специально матчить название диалога с нужным разделом в настройках игрока
		//..зато уменьшен шанс что в разных частях кода разработчиков обычно используемые название типа "input" или "text"
		//тогда все работает без проблем тк соответствующий раздел в настройках уже выбран данным скриптом
		string presetName = GetType().Name;
		
		Preferences root = CD.player.personalSettings.GetPrefs();
		Preferences presetNode = root.GetNode(presetName);
		
		// A missing setting reads as "0".
		return presetNode.GetString(settingName, "0");
	}
	
	public void SaveSetting(string settingName, string val)
	{
		string presetName = GetType().Name;
		
		Preferences root = CD.player.personalSettings.GetPrefs();
		Preferences presetNode = root.GetNode(presetName);
		presetNode.SetString(settingName, val);
	}
}
