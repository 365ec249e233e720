/*
 * Guides the player to the Phoenix horse. On Start it fetches the horse inventory, and the fetch
 * callback does the rest. If no item passes IsPhoenix, the guide destroys itself. Otherwise it
 * moves Phoenix items to the front, opens the profile on the horse tab, then the shop inventory,
 * and shows a hint, an arrow, a blinking frame and a light area. It then saves "PhoenixGuideShown"
 * in prefs. OnHintClose destroys the guide and with it every marker parented under it.
 */
using UnityEngine;
using System.Collections.Generic;

public class PhoenixHorseGuide: MonoBehaviour
{
	public GameObject targetArrowPrefab;
	public LightAreaSprite lightAreaPrefab;
	public SpriteTiledCenter framePrefab;
	public SelectedBlocker blockerPrefab;
	
	private ControlDialogHint hint;
	private GameObject arrow;
	private LightAreaSprite lightArea;
	private SelectedBlocker blocker;
	private List<SpriteTiledCenter> blinkFrames = new List<SpriteTiledCenter>();
	private Preferences prefs;
	
	void Start() {
		// prefs is read in Start before SortList, because ShowArrowAndHint writes to it later.
		prefs = CD.player.personalSettings.GetPrefs();
		SortList();
	}
	
	private void SortList() {
		Model.GoodsProvider provider = Model.ShopProviders.armorInventory(Model.Armor.Type.Horse);
		
		provider.Fetch(()=>{
			if(provider.inventory.Find(i => IsPhoenix(i)) == null) {
				Destroy(gameObject);				
				return;
			}
			
			// Phoenix items compare as less than all others; List.Sort is not stable, so the order
			// among other items may change.
			provider.inventory.Sort((x, y) => {
				if(IsPhoenix(x) && IsPhoenix(y)) {
					return 0;
				}
				if(IsPhoenix(x)) {
					return -1;
				}
				if(IsPhoenix(y)) {
					return 1;
				}
				return 0;
			});
			OpenProfile();
		});
	}
	
	private bool IsPhoenix(Model.GoodsProvider.Item i) {
		return i.armor.materialName == "Horse1" && i.armor.career == "custom";
	}
	
	private void OpenProfile() {
		CD.OnProfile();
		// The horse tab is saved before ShowShopsDialog runs below.
		ControlDialogArmorShopModal.SaveTab((int)Model.Armor.Type.Horse);
		
		var profileSelector = FindObjectOfType(typeof(ControlDialogProfileSelector)) as ControlDialogProfileSelector;
		if(profileSelector != null) {
			profileSelector.ShowShopsDialog(s => s.OnInventory());
		}
	
		if(profileSelector != null) {
			// Both dialogs are moved 10 units along z, the same axis on which the markers are set
			// at fixed negative depths.
			profileSelector.transform.position += new Vector3(0, 0, -10);
		}
		var shops = FindObjectOfType(typeof(ControlDialogShopsModal)) as ControlDialogShopsModal;
		if(shops != null) {
			shops.transform.position += new Vector3(0, 0, -10);
		}
		ShowArrowAndHint();
	}
	
	private void ShowArrowAndHint() {
		hint = ControlDialogHint.ShowMessage(gameObject, "phoenix_horse_guide_hint", true);
		
		// Fixed world positions: hint at z -85, arrow at -90, frame at -80 and light area at -76
		// after its own offset.
		hint.transform.position = new Vector3(-100, -37, -85);
		
		ShowArrow(new Vector3(146.6f, 58f, -90), 180f);
		ShowFrame(new Vector2(247f, 64f), new Vector3(79.3f, 49.1f, -80f));
		ShowLightArea(new Vector2(247f, 64f), new Vector3(79.3f, 49.1f, -79f));
		// The shown flag is saved only after all the markers are created.
		prefs.SetBool("PhoenixGuideShown", true);
		prefs.Save();
	}
	
	protected void ShowArrow(Vector3 place, float rotation) {
		arrow = Instantiate(
			targetArrowPrefab, 
			Vector3.zero,
			Quaternion.identity) as GameObject;
		
		arrow.gameObject.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, rotation));	
		arrow.transform.parent = gameObject.transform;
		arrow.gameObject.transform.position = place;
	}
	
	protected void ShowFrame(Vector2 size, Vector3 position) {
		var frame = Instantiate(framePrefab) as SpriteTiledCenter;
		// Convert.ToInt32 rounds the float to the nearest integer, so 247f gives 247.
		frame.width = System.Convert.ToInt32(size.x);
		frame.height = System.Convert.ToInt32(size.y);
		
		frame.transform.parent = gameObject.transform;
		frame.transform.position = position;
	
		// The frame fades to near zero and back every 1.5 s, looping until it is destroyed with
		// the guide.
		iTween.FadeTo(frame.gameObject, iTween.Hash(
			"alpha", 0.001f,
			"time", 1.5f,
			"easeType", iTween.EaseType.linear,
			"loopType", "pingPong"));
		
		blinkFrames.Add(frame);
	}
	
	protected void ShowLightArea(Vector2 size, Vector3 position) {
		lightArea = Instantiate(
			lightAreaPrefab) as LightAreaSprite;
		lightArea.width = System.Convert.ToInt32(size.x);
		lightArea.height = System.Convert.ToInt32(size.y);
		
		lightArea.transform.parent = gameObject.transform;
		// Shifted 3 units along z, so -79 becomes -76.
		lightArea.transform.position = position + new Vector3(0,0,3);
	}
	
	protected void ShowBlocker(Vector2 size, Vector3 position) {
		blocker = Instantiate(
			this.blockerPrefab) as SelectedBlocker;
		blocker.transform.parent = gameObject.transform;
		blocker.transform.position = position;
		// HoleSize is set after parenting and positioning.
		blocker.HoleSize = size;
	}
	
	private void OnHintClose() {
		Destroy(gameObject);
	}
}
