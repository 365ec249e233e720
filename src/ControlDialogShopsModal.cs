/*
 * Opens shop dialogs by string key. Awake fills shopsMap from the five prefab fields, and every
 * Show and On handler passes a key to ShowDialog. ShowDialog checks the key and its prefab,
 * records the key, and instantiates the prefab under this object with this object as handler. It
 * then passes the new instance to an optional callback that configures it, such as the armor
 * dialog's shop flag or the server shop URL. Awake must run before any show call, because the map
 * is empty until then.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Contoller dialog for availible shops accessible through button, chest, etc.
/// </summary>
public class ControlDialogShopsModal : ControlDialog
{
	public const string armorShop = "armorShop";
	public const string magicShop = "magicShop";
	public const string goldShop = "goldShop";
	public const string healthShop = "healthShop";
	/// <summary>
	/// Its value is serverShop, not buffShop, so the buff shop can only be found through this
	/// constant.
	/// </summary>
	public const string buffShop = "serverShop";

	/// <summary>
	/// Seup data Class for shops mapping to dialog prefabs.
	/// </summary>
	public ControlDialog armorShopPrefab;
	public ControlDialog magicShopPrefab;
	public ControlDialog goldShopPrefab;
	public ControlDialog healthShopPrefab;
	public ControlDialog buffShopPrefab;
	/// <summary>
	/// the states.
	/// </summary>
	public TopBarStats topBarPrefab;
	
	/// <summary>
	/// Dictionary.Add throws on a repeated key, so Awake must fill this only once per instance; a
	/// null prefab is still added, and ShowDialog skips it later.
	/// </summary>
	public Dictionary<string, ControlDialog> shopsMap = new Dictionary<string, ControlDialog>();
	/// <summary>
	/// Gets or sets the current shop dialog.
	/// </summary>
	/// <value>
	/// The current shop dialog.
	/// </value>
	public string currentShopDialog;

	/// <summary>
	/// Awakes this instance to map dialogs.
	/// </summary>
	public override void Awake ()
	{
		base.Awake ();
		shopsMap.Add (armorShop, armorShopPrefab);
		shopsMap.Add (magicShop, magicShopPrefab);
		shopsMap.Add (goldShop, goldShopPrefab);
		shopsMap.Add (healthShop, healthShopPrefab);
		shopsMap.Add (buffShop, buffShopPrefab);
	}
	
	public void ShowMagicShop ()
	{
		ShowDialog (magicShop);
	}

	public void ShowInventoryShop ()
	{
		ShowDialog (magicShop);
	}

	public void ShowGoldShop ()
	{
		ShowDialog (goldShop);
	}
	
	public void ShowHealthShop ()
	{
		ShowDialog (healthShop);
	}

	public void ShowBuffShop ()
	{
		// The URL is set right after Instantiate and before the dialog's Start, which picks its
		// own default only when shopUrl is empty.
		ShowDialog (buffShop, (obj) => {
			var dialog = obj as DialogServerShopModal;
			var profile = CD.player;
			dialog.shopUrl = ServerGameSettings.getBuffShopUrl();
		});
	}

	public void ShowDialog (string dialogLevel)
	{
		ShowDialog (dialogLevel, (ControlDialog dialog) => {});
	}

	public void ShowDialog (string dialogLevel, System.Action<ControlDialog> onDialogLoaded)
	{
					
		// An unknown key logs an error, while a known key with a null prefab returns silently; in
		// both cases currentShopDialog keeps its previous value.
		if (!shopsMap.ContainsKey (dialogLevel)) {
			Debug.LogError ("ControlDialogShopsModal : shopsMap does not contains key: " + dialogLevel);
			return;
		}

		if (shopsMap [dialogLevel] == null)
			return;
		
		currentShopDialog = dialogLevel;
		{
				// Each call creates a new instance, and nothing here closes one created earlier.
				ControlDialog dialog = (ControlDialog)Instantiate (shopsMap [dialogLevel]);
				Utils.SetParent (dialog.transform, transform);
				dialog.handler = gameObject;
				onDialogLoaded (dialog);			
		}
	}
	
	public void OnBack ()
	{
		RaiseEvent (this, "OnReturn");
	}
	
	public void OnReturn ()
	{
		RaiseEvent (this, "OnReturn");
	}
	
	public void OnMagicShop ()
	{
		ShowMagicShop ();
	}

	public void OnGoldShop ()
	{
		ShowGoldShop ();
	}
	
	public void OnHealthShop ()
	{
		ShowHealthShop ();
	}

	void OnCloseProfile ()
	{
		RaiseEvent (this, "OnCloseProfile");
	}
	
	public void OnGoldShopGold ()
	{
		// Saves tab 1 before the gold shop prefab is instantiated; OnGoldShopCrystals does the
		// same with tab 2.
		ControlDialogGoldShop dialog = new ControlDialogGoldShop ();
		dialog.SaveSetting ("tab", "1");
		ShowDialog (goldShop);
	}
	
	public void OnGoldShopCrystals ()
	{
		ControlDialogGoldShop dialog = new ControlDialogGoldShop ();
		dialog.SaveSetting ("tab", "2");
		ShowDialog (goldShop);
	}

	public void OnBuffShop()
	{
		ShowBuffShop();
	}
	
	public void OnArmorShop ()
	{
		ShowDialog (armorShop, (ControlDialog d) => {
			var dialog = (ControlDialogArmorShopModal)d;
			dialog.shop = true;
		});
	}
	
	public void OnArmorShopAfterDefeatBattle ()
	{
		ShowDialog (armorShop, (ControlDialog d) => {
			var dialog = (ControlDialogArmorShopModal)d;
			dialog.shop = true;
			
			ControlDialogRound dialogRound = (ControlDialogRound)FindObjectOfType (typeof(ControlDialogRound));
			if (dialogRound != null)
				dialogRound.SendMessage ("HideTopBar");
			
			var topBarStats = (TopBarStats)Instantiate (topBarPrefab);
			topBarStats.UpdateView ();
			// Every call adds another subscription, and UpdateTopBar removes itself once no
			// TopBarStats remains in the scene.
			CD.updatePlayer += UpdateTopBar;
			topBarStats.transform.parent = dialog.transform;
			// Cancel on the armor dialog is named OnCloseProfile, the method here that raises
			// OnCloseProfile through RaiseEvent.
			dialog.eventNameCancel = "OnCloseProfile";
		});
	}

	void UpdateTopBar ()
	{
		TopBarStats topBarStats = (TopBarStats)FindObjectOfType (typeof(TopBarStats));
		if (topBarStats == null) {
			CD.updatePlayer -= UpdateTopBar;
			return;
		}
		topBarStats.UpdateView ();
	}

	public void OnInventory ()
	{
		ShowDialog (armorShop, (ControlDialog d) => {
			var dialog = (ControlDialogArmorShopModal)d;
			dialog.shop = false;
		});
	}
}
