/*
 * Shows one armor piece in a bar slot. UpdateArmor loads an icon prefab for the armor's type,
 * creates or reuses a Stats child and fills it from the armor's numbers, then lights the one set
 * button that matches the armor. The Stats object lives across calls until ClearStats destroys it.
 * The icon is rebuilt only when the type changes, and its press is routed by name to
 * OnItemPressed, which forwards the stored armorType to handler.
 */
using System;
using UnityEngine;
using Model;

public class ArmorBarItem : MonoBehaviour {
	public Stats statsPrefab;
	protected Stats stats;
	protected UIButtonCustom icon;
	public Transform view; 
	public SpriteText level;
	public UIButtonCustom wolf;
	public UIButtonCustom turtle;
	public UIButtonCustom bear;
	public GameObject handler;

	public Model.Armor armor;
	public Model.Armor.Type armorType;

	public void UpdateArmor(Model.Armor armor, bool isActive = true) {
		if(armor == null) return;

		// ShowIcon runs before armorType is overwritten below, so it compares the new type with
		// the one shown last and skips the reload when they match.
		ShowIcon(armor.armorType, isActive);

		this.armor = armor;
		this.armorType = armor.armorType;

		Color GoldColor = new Color(0.4f , 0.12f, 0.02f, 1.0f);
		// The Stats instance is created on the first call and reused afterwards; only ClearStats
		// drops it.
		if(stats == null) {
			stats = MonoBeahaviourExtension.Instantiate(statsPrefab);
		}

		stats.shortFormat = false;
		
		stats.Attack.tintColor = GoldColor;
		stats.Crit.tintColor = GoldColor;
		stats.Durability.tintColor = GoldColor;
		stats.Block.tintColor = GoldColor;
		stats.Hp.tintColor = GoldColor;

		stats.transform.parent = transform;
		stats.transform.localScale = new Vector3(1,1,1);
		stats.transform.localPosition = new Vector3(-12, 2, -10);

		stats.attackMin = armor.attackMin;
		stats.attackMax = armor.attackMax;
		// Each stat is marked disabled when its value is below 1, e.g. an armor with attackMax 0
		// hides the attack figure.
		stats.attackDisabled = (armor.attackMax < 1);

		stats.hp = armor.hpBonus;
		stats.healthDisabled = (armor.hpBonus < 1);

		stats.durability = armor.durability;
		stats.durabilityDisabled = (armor.durability < 1);

		stats.block = armor.block;
		// The percent sign is appended to the label's current text, so it must follow the value
		// assignment above.
		stats.Block.Text += "%";
		stats.blockDisabled = (armor.block < 1);

		stats.crit = armor.crit;
		stats.Crit.Text += "%";
		stats.critDisabled = (armor.crit < 1);
							
		level.Text = string.Empty;

		// armorSet holds one value, so at most one flag is true; the matching button gets NORMAL
		// and the others DISABLED, both now and as their default state.
		bool isWolf = armor.armorSet == Model.Armor.ArmorSet.Attack;
		bool isTurtle = armor.armorSet == Model.Armor.ArmorSet.Armor;
		bool isBear = armor.armorSet == Model.Armor.ArmorSet.Hp;
		wolf.SetControlState(isWolf ? UIButton.CONTROL_STATE.NORMAL : UIButton.CONTROL_STATE.DISABLED);
		wolf.defaultControlState = isWolf ? UIButton.CONTROL_STATE.NORMAL : UIButton.CONTROL_STATE.DISABLED;
		turtle.SetControlState(isTurtle ? UIButton.CONTROL_STATE.NORMAL : UIButton.CONTROL_STATE.DISABLED);
		turtle.defaultControlState = isTurtle ? UIButton.CONTROL_STATE.NORMAL : UIButton.CONTROL_STATE.DISABLED;
		bear.SetControlState(isBear ? UIButton.CONTROL_STATE.NORMAL : UIButton.CONTROL_STATE.DISABLED);
		bear.defaultControlState = isBear ? UIButton.CONTROL_STATE.NORMAL : UIButton.CONTROL_STATE.DISABLED;
	}

	public void ClearStats() {
		if(stats != null) {
			Destroy(stats.gameObject);
			stats = null;
		}
	}

	void ShowIcon(Model.Armor.Type armorType, bool isActive = true) {
		// When the type is unchanged the existing icon is kept and isActive is not reapplied to
		// it.
		if(icon != null && armorType == this.armorType) return;

		if(icon != null) {
			Destroy(icon.gameObject);
		}

		string typeName = armorType.ToString();
		var iconPrefab = Resources.Load("Prefabs/ArmorIcon/" + typeName) as GameObject;
		icon = ((GameObject)Instantiate(iconPrefab)).GetComponent<UIButtonCustom>();
		icon.methodToInvoke = "OnItemPressed";
		// Default scale is 1.25; Horse, Helm and Lance override it with their own sizes.
		icon.transform.localScale = new Vector3(1.25f, 1.25f, 1.25f);
		if(armorType == Model.Armor.Type.Horse) icon.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
		if(armorType == Model.Armor.Type.Helm) icon.transform.localScale = new Vector3(1.4f, 1.4f, 1.4f);
		if(armorType == Model.Armor.Type.Lance) icon.transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);
		icon.transform.localPosition = new Vector3(0, 2, -0.1f);;
		icon.scriptWithMethodToInvoke = this;
		icon.defaultControlState = isActive ? UIButton.CONTROL_STATE.NORMAL : UIButton.CONTROL_STATE.DISABLED;
		Utils.SetAlpha(icon.gameObject, 0.2f, true);
		Utils.SetParent(icon.transform, transform);
		// A TutorialTarget under this item is moved under the new icon and told to find its parent
		// again, so it follows the icon after each reload.
		TutorialTarget target = GetComponentInChildren<TutorialTarget>();
		if(target != null) {
			Utils.SetParent(target.transform, icon.transform);
			target.FindParent();
		}

	}

	/// <summary>
	/// Sets the layer on root and then recursively on every descendant.
	/// </summary>
	void MoveToLayer(Transform root, int layer) {
		root.gameObject.layer = layer;
		foreach(Transform t in root) {
			MoveToLayer(t, layer);
		}
	}

	/// <summary>
	/// Reached by name through the icon's methodToInvoke; passes the stored armorType to handler's
	/// OnArmorItemPressed.
	/// </summary>
	void OnItemPressed() {
		Debug.LogError("DEPRECATED");
		handler.SendMessage("OnArmorItemPressed", armorType);
	}
}
