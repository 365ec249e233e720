/*
 * Sets up a shop tab strip and keeps its money and bottle counters current. Init parents the menu,
 * stores the event handler, hides tabs that need a full license, then swaps the current mode's tab
 * for its "Selected" twin and fills the labels. Tab callbacks pass their own method name to the
 * handler through RaiseEvent. While the menu is enabled, StoreKit events go through
 * OnContentUpdate to OnTransactionUpdate, which rereads gold, crystals and bottles from CD.player.
 */
using UnityEngine;

/// <summary>
/// Shop tab menu that shows the selected shop by swapping each tab button for its "Selected" twin.
/// </summary>
public class TopMenu : AbstractTopMenu
{
	/// <summary>
	/// Each shop tab has a normal button and a "Selected" twin, and Init shows the twin for the
	/// current mode only.
	/// </summary>
	public UIButtonCustom armorShopButton;
	public UIButtonCustom armorShopButtonSelected;
	public UIButtonCustom magicShopButton;
	public UIButtonCustom magicShopButtonSelected;
	public UIButtonCustom goldShopButton;
	public UIButtonCustom goldShopButtonSelected;
	public UIButtonCustom healthShopButton;
	public UIButtonCustom healthShopButtonSelected;
	public UIButtonCustom backButton;
	public SpriteLabel moneySmallLabel;
	public SpriteLabel crystalsLabel;
	public SpriteLabel bottleLabel;
	public UIButtonCustom goldSmallImage;
	public UIButtonCustom crystalsImage;
	public UIButtonCustom bottleImage;

	/// <summary>
	/// Gold and health tabs exist only with a full license, before the current mode is applied.
	/// </summary>
	public override void Init(Transform parent, Transform eventHandler, TopMenuMODE mode, string title)
	{
		Utils.SetParent(base.transform, parent);
		handler = eventHandler.gameObject;
		bool isHealthShop = false;
		// Without a full license the gold and health tabs stay hidden, but a Gold or Health mode
		// still turns on its Selected twin below.
		goldShopButton.gameObject.SetActiveRecursively(License.IsFull());
		healthShopButton.gameObject.SetActiveRecursively(License.IsFull());
		armorShopButtonSelected.gameObject.SetActiveRecursively(false);
		magicShopButtonSelected.gameObject.SetActiveRecursively(false);
		goldShopButtonSelected.gameObject.SetActiveRecursively(false);
		healthShopButtonSelected.gameObject.SetActiveRecursively(false);
		if (mode == TopMenuMODE.Armor)
		{
			armorShopButton.gameObject.SetActiveRecursively(false);
			armorShopButtonSelected.gameObject.SetActiveRecursively(true);
		}
		else if (mode == TopMenuMODE.Magic)
		{
			magicShopButton.gameObject.SetActiveRecursively(false);
			magicShopButtonSelected.gameObject.SetActiveRecursively(true);
		}
		else if (mode == TopMenuMODE.Gold)
		{
			goldShopButton.gameObject.SetActiveRecursively(false);
			goldShopButtonSelected.gameObject.SetActiveRecursively(true);
		}
		else if (mode == TopMenuMODE.Health)
		{
			healthShopButton.gameObject.SetActiveRecursively(false);
			healthShopButtonSelected.gameObject.SetActiveRecursively(true);
			// Only the health shop shows the bottle count; every other mode hides it below.
			isHealthShop = true;
		}
		else if (mode == TopMenuMODE.NoShops)
		{
			// NoShops hides all four tabs and the bottle widgets. The Selected twins were already
			// turned off above, so no tab shows at all.
			armorShopButton.gameObject.SetActiveRecursively(false);
			magicShopButton.gameObject.SetActiveRecursively(false);
			goldShopButton.gameObject.SetActiveRecursively(false);
			healthShopButton.gameObject.SetActiveRecursively(false);
			bottleLabel.gameObject.SetActiveRecursively(false);
			bottleImage.gameObject.SetActiveRecursively(false);
		}
		// Non-health modes hide the bottle widgets. The health branch turns the money label and
		// gold image on again, and other modes leave them as they are.
		if (isHealthShop)
		{
			moneySmallLabel.gameObject.SetActiveRecursively(true);
			goldSmallImage.gameObject.SetActiveRecursively(true);
		}
		else
		{
			bottleImage.gameObject.SetActiveRecursively(false);
			bottleLabel.gameObject.SetActiveRecursively(false);
		}
		UpdateMoney();
		UpdateBottleAmount();
	}

	public void OnBack()
	{
		// Each tab handler sends its own method name through RaiseEvent to the handler object
		// saved in Init.
		RaiseEvent(this, "OnBack");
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

	public void OnHealthShop()
	{
		RaiseEvent(this, "OnHealthShop");
	}

	/// <summary>
	/// Money and bottle labels are refreshed after any store transaction, including failed or
	/// cancelled ones, while the menu is enabled.
	/// </summary>
	protected virtual void OnEnable()
	{
		StoreKit.OnProvideContent += OnContentUpdate;
		StoreKit.OnFailedTransaction += OnTransactionUpdate;
		StoreKit.OnRestoreTransaction += OnTransactionUpdate;
		StoreKit.OnCancelledTransaction += OnTransactionUpdate;
	}

	/// <summary>
	/// Mirrors OnEnable, so a disabled menu no longer gets StoreKit callbacks.
	/// </summary>
	protected virtual void OnDisable()
	{
		StoreKit.OnProvideContent -= OnContentUpdate;
		StoreKit.OnFailedTransaction -= OnTransactionUpdate;
		StoreKit.OnRestoreTransaction -= OnTransactionUpdate;
		StoreKit.OnCancelledTransaction -= OnTransactionUpdate;
	}

	protected void OnContentUpdate(StoreKit.Content content)
	{
		// Content delivery goes through the string overload into OnTransactionUpdate, so every
		// subscribed event ends in the same refresh.
		OnContentUpdate(content.productId);
	}

	protected void OnContentUpdate(string productId)
	{
		OnTransactionUpdate(productId);
	}

	/// <summary>
	/// Virtual so subclasses can react to a specific product. This version ignores the product id
	/// and refreshes both label groups.
	/// </summary>
	protected virtual void OnTransactionUpdate(string productId)
	{
		UpdateMoney();
		UpdateBottleAmount();
	}

	public override void UpdateMoney()
	{
		Model.PlayerProfile player = CD.player;
		// The "N0" format adds group separators and no decimals, so 12345 shows as "12,345" under
		// an English culture.
		moneySmallLabel.Text = player.gold.ToString("N0");
		crystalsLabel.Text = player.crystals.ToString("N0");
	}

	protected virtual void UpdateBottleAmount()
	{
		Model.PlayerProfile player = CD.player;
		// Shows the bottle count prefixed with "x", e.g. "x12".
		bottleLabel.Text = "x" + player.personalSettings.GetHealthBottleAmount().ToString("N0");
	}
}
