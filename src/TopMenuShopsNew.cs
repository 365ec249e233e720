/*
 * Drives the shop screen's top menu. Init parents it, stores the event handler, marks the button
 * for the given shop mode as pressed and refreshes the money labels. Each button handler passes
 * its own method name to RaiseEvent, and these same names are matched against each button's
 * methodToInvoke to choose the one to disable. While it is enabled, it listens to StoreKit
 * content, failure, restore and cancel events, and every one of them just refreshes the money
 * labels.
 */
using System.Collections.Generic;
using UnityEngine;

public class TopMenuShopsNew : AbstractTopMenu
{
	public UIButtonCustom backButton;
	public SpriteLabel moneySmallLabel;
	public SpriteLabel crystalsLabel;
	public List<UIButtonCustom> buttons;

	public override void Init(Transform parent, Transform eventHandler, TopMenuMODE mode, string title)
	{
		Debug.Log("Init top menu");
		Utils.SetParent(base.transform, parent);
		handler = eventHandler.gameObject;
		SetButtonPressed(mode);
		UpdateMoney();
	}

	/// <summary>
	/// The price argument is ignored; the method logs an error and refreshes from the player
	/// profile.
	/// </summary>
	public void UpdateMoney(Model.Price p)
	{
		Debug.LogError("Deprecated!");
		UpdateMoney();
	}

	public void SetButtonPressed(TopMenuMODE mode)
	{
		string buttonMethod = string.Empty;
		// A mode without a case passes an empty name, which releases all buttons and then disables
		// only a button whose methodToInvoke is empty.
		switch (mode)
		{
		case TopMenuMODE.Armor:
			buttonMethod = "OnArmorShop";
			break;
		case TopMenuMODE.Buff:
			buttonMethod = "OnBuffShop";
			break;
		case TopMenuMODE.Gold:
			buttonMethod = "OnGoldShop";
			break;
		case TopMenuMODE.Magic:
			buttonMethod = "OnMagicShop";
			break;
		case TopMenuMODE.Inventory:
			buttonMethod = "OnInventory";
			break;
		}
		SetButtonPressed(buttonMethod);
	}

	public void SetButtonPressed(string buttonMethod)
	{
		// All buttons are released first, so this call leaves just the first matching button
		// disabled. The back button is never disabled, and an unmatched name is only logged.
		ReleaseButtons();
		if (buttonMethod == "OnBack")
		{
			Debug.Log("TopMenu controller: cannot disable BACK button");
			return;
		}
		UIButtonCustom button = buttons.Find((UIButtonCustom b) => b.methodToInvoke == buttonMethod);
		if (button == null)
		{
			Debug.Log("TopMenu controller: could not find button with methodToInvoke named '" + buttonMethod + "'");
			return;
		}
		button.defaultControlState = UIButton.CONTROL_STATE.DISABLED;
		button.SetControlState(UIButton.CONTROL_STATE.DISABLED);
	}

	public void ReleaseButtons()
	{
		foreach (UIButtonCustom button in buttons)
		{
			button.defaultControlState = UIButton.CONTROL_STATE.NORMAL;
			button.SetControlState(UIButton.CONTROL_STATE.NORMAL);
		}
	}

	public void OnBack()
	{
		RaiseEvent(this, "OnBack");
	}

	public void OnInventory()
	{
		RaiseEvent(this, "OnInventory");
	}

	public void OnArmorShop()
	{
		RaiseEvent(this, "OnArmorShop");
	}

	public void OnMagicShop()
	{
		RaiseEvent(this, "OnMagicShop");
	}

	public void OnGoldShop()
	{
		RaiseEvent(this, "OnGoldShop");
	}

	public void OnBuffShop()
	{
		RaiseEvent(this, "OnBuffShop");
	}

	public void OnHealthShop()
	{
		RaiseEvent(this, "OnHealthShop");
	}

	protected void OnBuyFullVersionDialog()
	{
		License.ShowBuyFullVersionDialog(base.gameObject);
	}

	protected void OnBuyFullVersion()
	{
		License.BuyFullVersion();
	}

	/// <summary>
	/// These subscriptions are paired with the ones removed in OnDisable, so an inactive menu stops
	/// refreshing on store events.
	/// </summary>
	protected virtual void OnEnable()
	{
		StoreKit.OnProvideContent += OnContentUpdate;
		StoreKit.OnFailedTransaction += OnTransactionUpdate;
		StoreKit.OnRestoreTransaction += OnTransactionUpdate;
		StoreKit.OnCancelledTransaction += OnTransactionUpdate;
	}

	protected virtual void OnDisable()
	{
		StoreKit.OnProvideContent -= OnContentUpdate;
		StoreKit.OnFailedTransaction -= OnTransactionUpdate;
		StoreKit.OnRestoreTransaction -= OnTransactionUpdate;
		StoreKit.OnCancelledTransaction -= OnTransactionUpdate;
	}

	protected void OnContentUpdate(StoreKit.Content content)
	{
		OnContentUpdate(content.productId);
	}

	protected void OnContentUpdate(string productId)
	{
		OnTransactionUpdate(productId);
	}

	protected virtual void OnTransactionUpdate(string productId)
	{
		UpdateMoney();
	}

	public override void UpdateMoney()
	{
		Model.PlayerProfile player = CD.player;
		crystalsLabel.Text = player.gold.ToString("N0");
		moneySmallLabel.Text = player.crystals.ToString("N0");
	}
}
