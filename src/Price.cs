/*
 * Renders a gold and crystal price. SetPrice stores the model, writes both amounts and hides the
 * icon and label of any currency whose amount is zero. When one currency is hidden, optional flags
 * move the remaining bar and flatten its icon and label, and then any LayoutBase on the same
 * object is refreshed. The int and reward overloads only build a Model.Price and pass it on.
 */
using UnityEngine;

using Model;

public class Price : MonoBehaviour {
	public Model.Price price;
	
	public GameObject crystalBar;
	public GameObject goldBar;
	public GameObject crystals;
	public GameObject gold;
	public SpriteLabel crystalsLabel;
	public SpriteLabel goldLabel;
	
	public bool autoAlign;
	public bool autoCentered;
	public int autoCenteredOffest;
	
	public void Init()
	{
	}
	
	public void SetPrice(Model.Price newPrice)
	{
		price = newPrice;
		// The "N0" format gives grouped digits with no decimals in the current culture, for
		// example 12345 becomes "12,345" with an English culture.
		crystalsLabel.Text = price.crystals.ToString("N0");
		goldLabel.Text = price.gold.ToString("N0");
		
		bool showCrystals = !(price.crystals == 0);
		// The object is deactivated and its renderer is disabled as well, so the label is hidden
		// through both switches.
		crystalsLabel.gameObject.active = showCrystals;
		crystalsLabel.renderer.enabled = showCrystals;
		
		crystals.active = showCrystals;
		crystals.renderer.enabled = showCrystals;
		
		bool showGold = !(price.gold == 0);
		goldLabel.gameObject.active = showGold;
		goldLabel.renderer.enabled = showGold;
		
		gold.active = showGold;
		gold.renderer.enabled = showGold;
		
		// When both amounts are zero, everything is already hidden and the method returns before
		// any repositioning or layout refresh.
		if (!showGold && !showCrystals) {
			Log.Message("Price [SetPrice] not support both crystals and golds together!");
			return;
		}
		
		// Only x is replaced, so the bar keeps its y and z.
		if (autoCentered && !showGold) {
			Vector3 position = crystalBar.transform.localPosition;
			position.x = autoCenteredOffest;
			crystalBar.transform.localPosition = position;
		}
		
		if (autoCentered && !showCrystals) {
			Vector3 position = goldBar.transform.localPosition;
			position.x = autoCenteredOffest;
			goldBar.transform.localPosition = position;
		}
		
		// Setting y to 0 puts the single icon and label on the vertical middle of their parent.
		if (autoAlign && !showGold) {
			Vector3 position = crystals.transform.localPosition;
			position.y = 0;
			crystals.transform.localPosition = position;
			
			position = crystalsLabel.transform.localPosition;
			position.y = 0;
			crystalsLabel.transform.localPosition = position;
		}
		
		if (autoAlign && !showCrystals) {
			Vector3 position = gold.transform.localPosition;
			position.y = 0;
			gold.transform.localPosition = position;
			
			position = goldLabel.transform.localPosition;
			position.y = 0;
			goldLabel.transform.localPosition = position;
		}
		
		var layout = GetComponent<LayoutBase>();
		if (layout != null)
			layout.Refresh();
	}
	
	public void SetPrice(int goldAmount, int crystalsAmount)
	{
		// Model.Price takes gold first and crystals second, which is the reverse of the field
		// order shown above.
		SetPrice(new Model.Price(goldAmount,crystalsAmount));
	}
	
	public void SetPrice(Lobby.Reward reward)
	{
		SetPrice(new Model.Price(reward.gold,reward.crystals));
	}
}
