/*
 * Runs a modal prize-draw dialog. The player picks an armor or weapon category, three boxes drop
 * in, and picking a box opens its lid and requests a prize from the server. The category handlers
 * check the player's money against the current gatcha price, which is zero while the free draw is
 * available, and store the category that GeneratePrize turns into the request url.
 * isPrizeGenerated stops a second box pick once a request has started. When the reply arrives, the
 * prize is kept in item and a coroutine flies the prize window out of the chosen box;
 * OnGetGatchaPrize then asks whether to equip it, and either answer closes the dialog.
 */
using UnityEngine;
using System;
using Model;
using System.Collections;
using System.Collections.Generic;

public class ControlDialogGatchaSelector : ControlDialogModal
{
	/// <summary>
	/// Each spark pulses and spins once OnGatchaWindowChoice starts it, with its own random
	/// rotation speed and delay.
	/// </summary>
	public GameObject[] sparks = new GameObject[10];
	/// <summary>
	/// Boxes are indexed 0 left, 1 center, 2 right; the chosen index also picks the lid in
	/// coverChest and the point the prize window flies out from.
	/// </summary>
	public UIButtonCustom[] box = new UIButtonCustom[3];
	/// <summary>
	/// Dust puffs come in pairs per box: 0 and 1 for box 0, 2 and 3 for box 1, 4 and 5 for box 2.
	/// </summary>
	public GameObject[] dust = new GameObject[6];
	public GameObject[] coverChest = new GameObject[3];
	public GameObject cubeRight;
	public GameObject cubeLeft;
	public GameObject selectCategoriesWindow;
	public SpriteLabel caption;
	public Price priceArmor;
	public Price priceWeapon;
	
	public GameObject freeLabelArmor;
	public GameObject freeLabelWeapon;
	
	public AudioClip applause;
	public AudioClip boxBounces;
	public AudioClip boxOpen;
	public AudioClip cubesRotation;
	
	public GameObject blocker;
	public GameObject rays;
	public GameObject WindowPrize;

	public ControlShopItem prizeItem;

	/// <summary>
	/// 0 means no category chosen, so GeneratePrize sends nothing; armor sets 2, weapon sets 1, and
	/// the value is cleared again when the reply arrives.
	/// </summary>
	private int prizeCategory = 0;
	
	private DialogMessageBox messageBox;
	
	/// <summary>
	/// Shape of the server's gatcha reply, read by the callback in GeneratePrize.
	/// </summary>
	public class Response
	{
		public GoodsProvider.Item item;
		public Model.PlayerProfile playerProfile;
	}
	
	private Model.Armor currArmor ;
	private string currArmorName;
	
	/// <summary>
	/// Prize from the latest reply; it stays null until one arrives, and both equip paths check it.
	/// </summary>
	private GoodsProvider.Item item;
	
	/// <summary>
	/// Set when the request is sent and not cleared anywhere in this class, so one dialog instance
	/// draws at most one prize.
	/// </summary>
	private bool isPrizeGenerated = false;

	void Start ()
	{
		blocker.SetActive (false);
	}
	

	/// <summary>
	/// Scale ping-pongs between the current size and 0.001 every 2 seconds after the delay, while
	/// the z rotation loops continuously.
	/// </summary>
	protected void Shine(GameObject obj, float rotation, float delay)
	{
		iTween.ScaleTo(obj, iTween.Hash("x", 0.001f, "y", 0.001f, "time", 2, "loopType", "pingPong", "delay", delay));
		iTween.RotateBy(obj, iTween.Hash("z", rotation, "speed", 5, "loopType", "loop", "easeType", iTween.EaseType.linear));
	}
	
	/// <summary>
	/// Rays are hidden in both branches. With true they come back only after DrawPrize waits 5.5
	/// seconds, and both the category pick and the box pick call this with true, so each call
	/// starts its own DrawPrize.
	/// </summary>
	protected void SetVisibleWindow(bool selectPrize)
	{
		if (selectPrize == false)
		{
			selectCategoriesWindow.SetActiveRecursively(true);
			rays.SetActive(false);
			WindowPrize.SetActiveRecursively(false);
		}
		else
		{
			selectCategoriesWindow.SetActiveRecursively(false);
			rays.SetActive(false);
			WindowPrize.SetActiveRecursively(false);
			StartCoroutine(DrawPrize(5.5f));
		}
	}

	IEnumerator DrawPrize(float delay)
	{
		yield return new WaitForSeconds (delay);
		rays.SetActive(true);
		RayAndLight();
	}
	
	/// <summary>
	/// iTween RotateBy counts in full turns, so the callers' Random.Range(-5, 5) integers give
	/// between -5 and 4 turns, eased out over 3 seconds.
	/// </summary>
	protected void CubeRotation(GameObject cube, int rotationX, int rotationY, int rotationZ)
	{
		iTween.RotateBy(cube, iTween.Hash("x", rotationX, "y", rotationY, "z", rotationZ,  "loopType", "once", "time", 3, "easeType", iTween.EaseType.easeOutQuad));
	}
	
	protected void RayAndLight()
	{
		iTween.RotateBy(rays, iTween.Hash("z", 10, "speed", 15, "loopType", "loop"));
		iTween.ScaleTo(rays, iTween.Hash("x", 1.7f, "y", 2.2f, "speed", 1, "loopType", "pingPong"));

	}
	
	/// <summary>
	/// The puff grows to scale 1 while fading to alpha 0, both over 2 seconds and both after the
	/// same delay.
	/// </summary>
	public void Dust(GameObject obj, float start)
	{
		iTween.ScaleTo(obj, iTween.Hash("x", 1, "y", 1, "time", 2, "delay", start, "loopType", "once"));
		iTween.FadeTo(obj, iTween.Hash("alpha", 0, "time", 2, "delay", start, "loopType", "once"));
	}
	
	/// <summary>
	/// The lid rises to y 500 after the delay, but the opening sound plays at once.
	/// </summary>
	public void CoverChest(GameObject obj, float start)
	{
		iTween.MoveTo(obj, iTween.Hash("delay", start, "y", 500, "time", 2));
		AudioSourceWithFilts.PlayClipAtPoint(boxOpen, Vector3.zero );
	}
	
	/// <summary>
	/// Boxes drop to y 0 with a bounce, staggered by 0, 0.3 and 0.6 seconds; each pair of puffs
	/// starts 0.6 seconds after its box, at 0.6, 0.9 and 1.2.
	/// </summary>
	public void OnBoxes()
	{
		AudioSourceWithFilts.PlayClipAtPoint(boxBounces, Vector3.zero );
		
		iTween.MoveTo(box[0].gameObject, iTween.Hash("y", 0, "speed", 500, "easeType", iTween.EaseType.bounce));
		Dust(dust[0], 0.6f);
		Dust(dust[1], 0.6f);
		
		iTween.MoveTo(box[1].gameObject, iTween.Hash("y", 0, "speed", 500, "delay", 0.3f, "easeType", iTween.EaseType.bounce));
		Dust(dust[2], 0.9f);
		Dust(dust[3], 0.9f);
		
		iTween.MoveTo(box[2].gameObject, iTween.Hash("y", 0, "speed", 500, "delay", 0.6f, "easeType", iTween.EaseType.bounce));
		Dust(dust[4], 1.2f);
		Dust(dust[5], 1.2f);
	}

	/// <summary>
	/// The same price drives both the displayed labels and the money checks in the category
	/// handlers.
	/// </summary>
	Model.Price GetGatchaPrice()
	{
		return CD.player.gatchaInfo.IsGatchaFree() ? new Model.Price(0, 0) : new Model.Price(CD.player.gatchaInfo.gatchaPrice.gold, CD.player.gatchaInfo.gatchaPrice.crystals);
	}

	public void OnGatchaWindowChoice()
	{
		SetVisibleWindow(false);
		foreach (var spark in sparks)
		{
			// Integer Random.Range excludes the maximum, so the rotation is -10 to 9 and the delay
			// 1 to 4 seconds.
			Shine ( spark , UnityEngine.Random.Range(-10, 10), UnityEngine.Random.Range(1,5));

		}
		
		freeLabelArmor.SetActiveRecursively(CD.player.gatchaInfo.IsGatchaFree());
		freeLabelWeapon.SetActiveRecursively(CD.player.gatchaInfo.IsGatchaFree());
		priceArmor.SetPrice (GetGatchaPrice ());
		priceArmor.autoCentered = true;
		priceWeapon.SetPrice (GetGatchaPrice ());
		priceWeapon.autoCentered = true;
	}

	public void OnSelectCategoriesArmor()
	{
		// When the player can't pay, nothing changes and the category window stays as it is.
		if (!Model.Price.checkEnoughMoney (CD.player, GetGatchaPrice (), -65f))
						return;
		prizeCategory = 2;
		OnBoxes();
		SetVisibleWindow(true);
		caption.Text = Locale.T("gatcha__select_box");
	}
	
	public void OnSelectCategoriesWeapon()
	{
		if (!Model.Price.checkEnoughMoney (CD.player, GetGatchaPrice (), -65f))
			return;
		prizeCategory = 1;
		OnBoxes();
		SetVisibleWindow(true);
		caption.Text = Locale.T("gatcha__select_box");
	}

	/// <summary>
	/// Runs 0.8 seconds after a box is picked: plays the cube sound, calls SetVisibleWindow(true)
	/// again and spins both cubes a random number of turns.
	/// </summary>
	private IEnumerator OnGatchaPrizeEffect()
	{
		yield return new WaitForSeconds(0.8f);
		AudioSourceWithFilts.PlayClipAtPoint(cubesRotation, Vector3.zero );
		SetVisibleWindow(true);
		CubeRotation(cubeRight, UnityEngine.Random.Range(-5, 5), UnityEngine.Random.Range(-5, 5), UnityEngine.Random.Range(-5, 5));
		CubeRotation(cubeLeft, UnityEngine.Random.Range(-5, 5), UnityEngine.Random.Range(-5, 5), UnityEngine.Random.Range(-5, 5));
	}
	
	protected void GeneratePrize(int index)
	{
		// Read before the request so analytics records whether this draw started as a free one.
		var isGatchaFree = CD.player.gatchaInfo.IsGatchaFree();

		// Stores the prize, tells the handler to update the cube icon, logs the draw, resets the
		// armor shop for the prize's armor type, raises the event and clears the category. It then
		// fills prizeItem and shows the prize window 3.2 seconds later.
		ServerQuery.SuccessAction<Response> responseGatcha = delegate(Response response, ControlDialogAsync async)
		{
			item = response.item;

			currArmor = response.item.armor;
			currArmorName = response.item.name;
			handler.SendMessage("UpdateGatchaCubeIcon");

			// Analytics
			LogGatchaInAnalytics(isGatchaFree);
			var k = Model.Knight.GetKnight();
			var armorShop = ShopProviders.armorShop(response.item.armor.armorType, CD.player.knight.career, Model.Knight.GetKnight().knightLevel);
			armorShop.Reset();
			RaiseEvent();
			prizeCategory = 0;

			prizeItem.Init(item, true);
			StartCoroutine(GetPrizeFromBox(3.2f, index));
		}; 
		
		// The flag is set right after the request starts, so a second call before the reply sends
		// nothing.
		if (prizeCategory > 0 && isPrizeGenerated == false)
		{
			string url = ServerGameSettings.getGatchaUrl(prizeCategory);
			StartCoroutine(CD.serverQuery.GetResponse(url, responseGatcha, string.Empty, true));
			isPrizeGenerated = true;
		}
	}

	private void LogGatchaInAnalytics(bool isGatchaFree)
	{
		if(isGatchaFree)
			Analytics.Instance.google.LogEvent("Gatcha", "Free Gatcha", "Lottery", 1L);
		else
			Analytics.Instance.google.LogEvent("Gatcha", "Paid Gatcha", "Lottery", 1L);
	}

	/// <summary>
	/// MoveFrom, RotateFrom and ScaleFrom make the window travel over 2 seconds from a point 20
	/// left of and 50 above the chosen box, from 270 degrees and near-zero scale, to its placed
	/// pose.
	/// </summary>
	IEnumerator GetPrizeFromBox(float delay, int index)
	{
		yield return new WaitForSeconds (delay);
		WindowPrize.SetActiveRecursively(true);
		iTween.MoveFrom(WindowPrize, iTween.Hash("x", box[index].transform.position.x - 20, "y", box[index].transform.position.y + 50, "time", 2 ));
		iTween.RotateFrom(WindowPrize, iTween.Hash("z", 270, "time", 2));
		iTween.ScaleFrom(WindowPrize, iTween.Hash("x", 0.001f, "y", 0.001f, "time", 2));
		AudioSourceWithFilts.PlayClipAtPoint(applause, Vector3.zero );
	}
	
	/// <summary>
	/// Each box handler ignores clicks after the first draw, raises the blocker, starts the effects
	/// and opens only its own lid before requesting the prize.
	/// </summary>
	public void OnSelectBoxLeft()
	{
		if (isPrizeGenerated) return;
		blocker.SetActive(true);
		StartCoroutine(OnGatchaPrizeEffect());
		CoverChest(coverChest[0], 0.01f);
		GeneratePrize(0);		
	}
	
	public void OnSelectBoxCenter()
	{
		if (isPrizeGenerated) return;
		blocker.SetActive(true);
		StartCoroutine(OnGatchaPrizeEffect());
		CoverChest(coverChest[1], 0.01f);
		GeneratePrize(1);		
	}
	
	public void OnSelectBoxRight()
	{
		if (isPrizeGenerated) return;
		blocker.SetActive(true);
		StartCoroutine(OnGatchaPrizeEffect());
		CoverChest(coverChest[2], 0.01f);
		GeneratePrize(2);		
	}
	
	public void OnGetGatchaPrize()
	{
		// If the handler has the armor shop, the prize is passed to it and this dialog closes at
		// once while the shop's confirmation stays open. Otherwise the confirmation's handler is
		// this object, so its answer comes back to OnInstantEquip or OnInstantEquipRejected here.
		var shopWindow = handler.GetComponent<ControlDialogArmorShopModal>();
		if (shopWindow != null && item != null)
		{
			shopWindow.OnGatchaEquip(item);
			var message = DialogMessageBox.ShowConfirmation(handler, Locale.T("armor_do_you_want_equip_this_item"));
			PositionMessageBox(message);
			message.transform.parent = handler.transform;
			message.eventName = "OnInstantEquip";
			message.eventNameCancel = "OnInstantEquipRejected";
			OnDialogCancel(this);
		}
		else
		{
			var message = DialogMessageBox.ShowConfirmation(CD.Get.gameObject, Locale.T("armor_do_you_want_equip_this_item"));
			PositionMessageBox(message);
			message.handler = gameObject;
			message.transform.parent = handler.transform;
			message.eventName = "OnInstantEquip";
			message.eventNameCancel = "OnInstantEquipRejected";
		}
	}
	
	private void OnInstantEquipRejected()
	{
		OnDialogCancel(this);
	}
	
	private void OnInstantEquip()
	{
		if (item == null) return;
		// The shop is fetched with the Helm type whatever the prize is, and the dialog closes
		// right after Equip is called, without waiting for its callback.
		var armorShop = ShopProviders.armorShop(Model.Armor.Type.Helm, CD.player.knight.career, Model.Knight.GetKnight().knightLevel);
		armorShop.Equip(item, new Action(() =>
		{
		}));
		OnDialogCancel(this);
	}
	
	/// <summary>
	/// Parameterless entry point that closes this dialog through the base overload.
	/// </summary>
	public virtual void OnDialogCancel()
	{
		OnDialogCancel(this);
	}
}
