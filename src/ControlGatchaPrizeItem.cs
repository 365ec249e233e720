/*
 * Fills a gatcha prize slot for an armor item. It builds the armor model under view and enlarges
 * it. It then replaces any previous stats widget with a new short-format one filled from the
 * item's attack, HP, block and crit values.
 */
using UnityEngine;

public class ControlGatchaPrizeItem : MonoBehaviour
{
	public Stats statsPrefab;
	protected Stats stats;
	
	public Transform view;
	
	public SpriteText name;
	
	Color initTextColor;
	
	Model.Armor item;
	
	public void Init(Model.Armor item, string Name) {
		this.item = item;
		
		Transform model = ControlShopItem.CreateArmorModelWithParent(item, view);
		view.localScale *= 1.4f;
		
		SpriteLabel label = name.gameObject.GetComponent<SpriteLabel>();
		if(label != null) {
			initTextColor = label.tintColor;
		}
	

		// Re-initializing destroys the old stats widget first so that only one stays attached.
		if(stats != null) {
			DestroyImmediate(stats.gameObject);
		}
		stats = MonoBeahaviourExtension.Instantiate<Stats>(statsPrefab);
		stats.shortFormat = true;
		stats.transform.parent = transform;
		stats.transform.localPosition = new Vector3(-27, -25, -1);
		stats.transform.localScale = new Vector3(1, 1, 1);
		
		stats.attackMin = item.attackMin;
		stats.attackMax = item.attackMax;
		// Each stat is shown disabled when its value is below 1; for example, an item with block 0
		// shows block as disabled.
		stats.attackDisabled = (item.attackMax < 1);
		
		stats.hp = item.hpBonus;
		stats.healthDisabled = (item.hpBonus < 1);
		
		stats.block = item.block;
		stats.blockDisabled = (item.block < 1);
		
		stats.crit = item.crit;
		stats.critDisabled = (item.crit < 1);
		
		stats.GetComponent<Layout>().Refresh();
		
		name.Text = Name;

		stats.transform.localRotation = Quaternion.identity;					
	}
}
