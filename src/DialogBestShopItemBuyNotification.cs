/*
 * Fills a best-item purchase notification and flattens newlines in the message to spaces. The
 * magic item overload shows an effect prefab named after the item's ability in place of the
 * default image. The server shop overload loads the image from imgUrl instead.
 */
using System;


using UnityEngine;

public class DialogBestShopItemBuyNotification : DialogIngameNotification {	
	
	protected Sprite sprite;
	protected MeshFilter mesh;
	
	private Vector3 iconScale = new Vector3(0.7f, 0.7f, 0.7f);
	
	public void Init(string msg, string imageUrl, IngameNotification.Action notificationAction, Model.MagicShopProvider.Item item) 
	{			
		magicItem = item;
		label.Text = msg.Replace("\n", " ");
		imgUrl = imageUrl;
		action = notificationAction;
		
		// The prefab path is Prefabs/Effects/ plus item.ability. The effect is scaled to 0.7 and
		// placed at the default image's position, and that image is then hidden.
		GameObject effect = (GameObject)Instantiate((GameObject)Resources.Load("Prefabs/Effects/" + item.ability));
		effect.transform.localScale = iconScale;
		Utils.SetParent(effect.transform, this.transform);
		effect.transform.position = this.defaultImage.transform.position;
		
		sprite = effect.transform.GetComponent<Sprite>();	
		mesh = effect.GetComponent<MeshFilter>();
		
		if(sprite) {
			sprite.LateUpdate();
		}
		
		defaultImage.SetActive(false);
		
		Animate();
	}
	
	public void Init(string msg, string imageUrl, IngameNotification.Action notificationAction, ServerShopProvider.Item item) 
	{		
		amuletItem = item;
		label.Text = msg.Replace("\n", " ");
		imgUrl = imageUrl;
		action = notificationAction;
				
		LoadImg();
		Animate();
	}
}
