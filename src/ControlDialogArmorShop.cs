/*
 * Armor shop dialog that shows the armor for the knight's next level, its price and a 3D model of
 * the knight. Start creates the top menu and calls Init, which sets the level, builds default
 * armor and then fills the controls and model. A successful purchase re-runs Init.
 */
using UnityEngine;
using System;
using Model;

public class ControlDialogArmorShop : ControlDialog
{
	public TopMenu topMenuPrefab;
	protected TopMenu topMenu;
	public SpriteLabel price;
	public SpriteLabel priceCrystals;
	public SpriteLabel armorTitle;
	public SpriteLabel description;
	public UIButtonCustom buyButton;
	public Transform armor;
	public GameObject knightAnimationsPrefab;
	public AudioClip buySound;
	public UIButton changeClassButton;
	
	protected Model.Price armorPrice;
	protected KnightMesh mesh;
	protected bool isLevelCapReached; 
		
	protected Model.Knight knight;
	private int level;
	private string career;
	private bool isHelmHidden;
	
	public override void Start()
	{
		base.Start();
		topMenu = (TopMenu)Instantiate(topMenuPrefab);
		Init();
	}

	protected void Init() {
		knight = Model.Knight.GetKnight();
		// The next level is capped at 20: knightLevel 19 gives 20 with buying open, while 20 gives
		// 21, sets the cap flag and is cut back to 20.
		level = knight.knightLevel + 1;
		Debug.Log("[ControlDialogArmorShop]: " + level);
		isLevelCapReached = level > 20;
		level = isLevelCapReached ? 20 : level;
		career = knight.career.name;
		
		// The capped level is written back to the knight before its default armor set is built for
		// it.
		knight.knightLevel = level;
		knight.CreateDefaultArmorSet();

		InitControls();
	}
	
	protected void InitControls() {
		topMenu.Init(transform, transform.parent.parent, TopMenuMODE.Armor, Locale.T("armor_shop__title"));
		armorTitle.Text = Locale.T("armor_shop__armor_title", level);
		armorPrice = Model.Knight.GetArmorPrice(level);
		price.Text = armorPrice.gold.ToString("N0");
		priceCrystals.Text = armorPrice.crystals.ToString("N0");
		priceCrystals.gameObject.SetActiveRecursively(armorPrice.crystals > 0);
		description.Text = isLevelCapReached ? Locale.T("armor_shop__max_level") : Locale.T("armor_shop__description");
		
		PlayerProfile profile = CD.player;
		
		// At the cap the buy button is disabled both now and as its default state.
		bool show = !isLevelCapReached;
		if(!show) {
			buyButton.defaultControlState = UIButton.CONTROL_STATE.DISABLED;
			buyButton.SetControlState(UIButton.CONTROL_STATE.DISABLED);
		}
		
		Transform model = GetArmorModel(level);
		Utils.SetParent(model, armor);

		bool showCareerButton = true;
		changeClassButton.gameObject.SetActiveRecursively(true);
	}
	
	protected Transform GetArmorModel(int level) {
		armor.DestroyAllChildren();
		GameObject prefab = KnightMesh.GetPrefab();
		GameObject meshContainer = (GameObject)Instantiate(prefab);
		meshContainer.transform.localPosition = Vector3.zero;
		meshContainer.transform.localScale = new Vector3(-12f, 12f, 12f);
		meshContainer.transform.localRotation = Quaternion.Euler(new Vector3(0f, 90f, 0f));
		meshContainer.animation.Stop();
		
		mesh = new KnightMesh(meshContainer.transform, knight);
		SetMaterials();
		
		// Clips missing from the container are copied from the animations prefab before idle is
		// played, at a random speed from 0.9 to 1.1.
		CopyAnimaitons(knightAnimationsPrefab.animation, meshContainer.animation);
		meshContainer.animation.Play("idle");
		meshContainer.animation["idle"].speed = UnityEngine.Random.Range(0.9f, 1.1f);
		
		return meshContainer.transform;
	}
	
	protected void SetMaterials() {
		for(int i = 0; i < 8; i++) {
			mesh.UpdateMaterial(knight.armors[i], false);
		}
	}
	
	private void OnHideHelmet() {
		isHelmHidden = !isHelmHidden;
		// Each call flips the hidden flag and re-applies armor slot 3 with it.
		mesh.UpdateMaterial(knight.armors[3], isHelmHidden);

		if(isHelmHidden) {
			Debug.LogError("TODO set head");
		}
	}

	protected void CopyAnimaitons(Animation src, Animation dst) {
		// Clips are matched by name; ones the target already has are kept.
		foreach(AnimationState state in src) {
			if(!dst[state.name])
				dst.AddClip(src[state.name].clip, state.name);
		}
	}
	
	public void OnBuyArmor() {
        Debug.LogError("DEPRECATED!");
		PlayerProfile profile = CD.player;
		bool success = Model.Price.checkEnoughMoney(profile, armorPrice, -65f);
		// On success the buy sound plays and Init runs again, raising the stored level by one up
		// to 20.
		if(success) {
			AudioSourceWithFilts.PlayClipAtPoint(buySound, Vector3.zero);
			Debug.LogError("TODO update knight");
			Init();
		}
	}
}
