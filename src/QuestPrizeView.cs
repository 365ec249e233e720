/*
 * Shows a quest's prize as one of three panels, money, buff or item, taken in that order of
 * priority from whichever prize field is set. A buff image is downloaded by coroutine and scaled
 * to fit 18 units.
 */
using System.Collections;
using UnityEngine;

public class QuestPrizeView : MonoBehaviour
{
    public GameObject money;
    public GameObject goldObject;
    public GameObject crystalObject;
    public SpriteLabel goldText;
    public SpriteLabel crystalText;
    public GameObject buff;
    public Sprite buffImg;
    public SpriteLabel buffDescription;
    public GameObject item;

    private static readonly float maxImageSize = 18f;

    /// <summary>
    /// Null data, or a prize with no money, buff or item, leaves the panels as they were.
    /// </summary>
    public void InitWithPrizeData(QuestPrize data)
    {
        if (data == null)
        {
            return;
        }

        if (data.money != null)
        {
            SetActive(0);
            goldText.Text = data.money.gold.ToString();
            crystalText.Text = data.money.crystals.ToString();
            // Only one currency icon shows: gold when gold is nonzero, otherwise crystals, e.g. 0
            // gold and 5 crystals shows the crystal icon.
            var hasGold = data.money.gold != 0;
            goldObject.SetActive(hasGold);
            crystalObject.SetActive(!hasGold);
        }
        else if (data.buff != null)
        {
            SetActive(1);
            LoadImg(buffImg, data.buff.imageUrl);
            buffDescription.Text = data.buff.description;
        }
        else if (data.item != null)
        {
            SetActive(2);
        }
    }

    /// <summary>
    /// 0 is money, 1 buff, 2 item; other values change nothing.
    /// </summary>
    private void SetActive(int prizeKind)
    {
        switch (prizeKind)
        {
        case 0:
            money.SetActive(true);
            buff.SetActive(false);
            item.SetActive(false);
            break;
        case 1:
            money.SetActive(false);
            buff.SetActive(true);
            item.SetActive(false);
            break;
        case 2:
            money.SetActive(false);
            buff.SetActive(false);
            item.SetActive(true);
            break;
        }
    }

    private void LoadImg(Sprite img, string url)
    {
        // Stopping first cancels a load still running from an earlier prize.
        StopAllCoroutines();
        StartCoroutine(LoadImageRoutine(img, url));
    }

    private IEnumerator LoadImageRoutine(Sprite img, string url)
    {
        yield return StartCoroutine(Utils.UpdateSprite(img, url));
        img.ForceUpdate(true);
        Utils.ScaleObject(img.gameObject, maxImageSize);
    }
}
