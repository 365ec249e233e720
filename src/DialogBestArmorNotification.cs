/*
 * Fills an armor best-item notification from a goods item, sets up its shop item preview, loads
 * the image and starts the animation.
 */
using System;
using UnityEngine;

public class DialogBestArmorNotification : DialogIngameNotification {	
	
	public ControlShopItem shopItem;
	
	public void Init(string msg, string imageUrl, IngameNotification.Action notificationAction, Model.GoodsProvider.Item item) 
	{
		armorItem = item;
		label.Text = msg;
		imgUrl = imageUrl;
		action = notificationAction;
		
		shopItem.Init(item, true);
		
		LoadImg();
		Animate();
	}
}
