/*
 * Shows, in the selector slot matching an armor's type, a fresh button for that armor's set.
 */
using UnityEngine;
using Model;
public class ControlArmorShopSelectors : MonoBehaviour
{
	public ControlArmorShopSelector[] selectors;
	public UIButtonCustom[] icons;
	
	public UIButtonCustom armorPrefab;
	public UIButtonCustom hpPrefab;
	public UIButtonCustom attackPrefab;

	public void SetArmorType(Model.Armor item) {
		Model.Armor.Type type = item.armorType;
		Model.Armor.ArmorSet set = item.armorSet;
		Transform parent = null;
		int selectorIndex = selectors.Length;
		for(int i = 0; i < selectors.Length; i++) {
			ControlArmorShopSelector selector = selectors[i];
			if(selector.type == type) {
				parent = selector.transform;
				break;
			}
		}
		// If no selector has this type, every slot is left unchanged; otherwise the first match is
		// used.
		if(parent == null)
			return;
		parent.DestroyAllChildren();

		UIButtonCustom prefab = null;
		switch(set) {
			case Model.Armor.ArmorSet.Armor:
				prefab = armorPrefab;
				break;
			case Model.Armor.ArmorSet.Hp:
				prefab = hpPrefab;
				break;
			case Model.Armor.ArmorSet.Attack:
				prefab = attackPrefab;
				break;
		}
		// An unlisted set ends here with the slot already emptied.
		if(prefab == null)
			return;
		UIButtonCustom clone = MonoBeahaviourExtension.Instantiate<UIButtonCustom>(prefab);
		clone.transform.parent = parent;
		clone.transform.localPosition = new Vector3(0f,0f,-2f);
		// The clone takes the slot's layer and is set to the normal state both now and as its
		// default.
		clone.gameObject.layer = parent.gameObject.layer;
		clone.SetControlState(UIButton.CONTROL_STATE.NORMAL);
		clone.defaultControlState = UIButton.CONTROL_STATE.NORMAL;
	}
}
