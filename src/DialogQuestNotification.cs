/*
 * Quest notification that adds a prize to the base banner. Money is shown in the price control, a
 * buff hides that control and loads its image into buffImg, and no prize hides the control. Base
 * Init fills the common fields afterwards.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class DialogQuestNotification : DialogIngameNotification
{
	public Price prizeControl;
	public Sprite buffImg;
	
	public void Init(IngameNotification notification, QuestPrize prize = null)
	{
		if(prize!=null)
		{
			if(prize.money!=null)
			{
				label.maxWidth = 300;
				prizeControl.SetPrice(prize.money.gold, prize.money.crystals);
			}
			
			// The buff check runs after the money check, so a prize with both ends with the price
			// control hidden.
			if(prize.buff!=null)
			{
				label.maxWidth = 300;
				prizeControl.gameObject.SetActive(false);
				StartCoroutine(LoadBuffImageRoutine(prize.buff.imageUrl));
			}
		}
		else
			prizeControl.gameObject.SetActive(false);
		
		base.Init(notification);
	}

	private IEnumerator LoadBuffImageRoutine(string buffImgUrl)
    {
        // Load and set picture
        if (buffImgUrl != string.Empty)
        {
			CachedUrl imageNormal = new CachedUrl(this);
			yield return StartCoroutine(imageNormal.LoadCachedUrl(buffImgUrl));
			Utils.UpdateSpriteFromCachedUrl(buffImg, imageNormal);
            Utils.ScaleObject(buffImg.gameObject, maxImageSize);
        }
    }
}
