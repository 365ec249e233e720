/*
 * Notification banner that slides up to a height of the main camera's orthographic size, stays for
 * a while, then slides 100 units higher and destroys itself. Init copies the message, image URL,
 * action and an optional JSON effect flag, and it needs to run before Start, because Start reads
 * imgUrl when it loads the image. iTween callbacks chain the steps: Show triggers OnShow and then
 * HideDelayed, Hide triggers OnHide and then DestroyNotification. A coroutine also forces Hide as
 * a fallback. Tapping the action button opens a shop or the quests screen, chosen by the action,
 * and then hides the banner.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


public class DialogIngameNotification : MonoBehaviour
{
	public AudioClip showSound;
	public AudioClip hideSound;
	public AudioClip effectSound;

	public SpriteText label;

	/// <summary>
	/// Size limit passed to Utils.ScaleObject for a downloaded icon.
	/// </summary>
	public float maxImageSize = 22.5f;
	public GameObject defaultImage;
	protected string imgUrl = string.Empty;
	public Sprite icon;
	
	public GameObject actionButton;
	protected IngameNotification.Action action = IngameNotification.Action.None;
	
	/// <summary>
	/// Used as iTween "speed", so the slide time grows with the distance travelled.
	/// </summary>
	public int notificationAppearSpeed = 250;
	/// <summary>
	/// Delay before the hide starts. PoisonPill waits 2.2 times this value, which is 6.6 s at the
	/// default of 3.
	/// </summary>
	public float disappearTime = 3.0F;

    /// <summary>
    /// OnNotificationAction passes armorItem to every gear-shop tab, reads amuletItem's productId
    /// for AmuletShop, and uses magicItem only when it is non-null.
    /// </summary>
    protected Model.GoodsProvider.Item armorItem = null;
	protected ServerShopProvider.Item amuletItem = null;
	protected Model.MagicShopProvider.Item magicItem = null;

	/// <summary>
	/// Comes from the JSON in additionalData and decides whether effectSound plays after showSound.
	/// </summary>
	private bool playEffect = false;

	public void Start()
	{
        if(actionButton == null){
            actionButton = transform.FindChild("ActionButton").gameObject;
        }

		Scale();
		LoadImg();
		Animate();
	}

	private void Scale()
	{
		// Shrinks the banner to 95% only when the screen is neither widescreen nor an iPad.
		if(!Utils.isWideScreen() && !Utils.IsIpad())
			transform.localScale *= 0.95F;
	}

	public void Init(IngameNotification notification)
	{
		imgUrl = notification.imgUrl;
		action = notification.action;
		label.Text = notification.message;

		string jsonString = notification.additionalData;
		if(!String.IsNullOrEmpty(jsonString))
		{
			// If decoding does not yield an EffectData, the "as" cast gives null and playEffect
			// stays false.
			IngameNotification.EffectData effectData = MiniJSON.JsonDecode(new IngameNotification.EffectData(), jsonString) as IngameNotification.EffectData;
			if(effectData != null)
				playEffect = effectData.playEffect;
		}
	}

	void OnNotificationCancel()
	{
		Hide(0);
    }

	protected void Animate()
    {
        Show();
    }

    protected void Show()
    {
        Debug.Log("Showing notification");

        // Runs separately from the tween chain and calls Hide even if HideDelayed already did. A
        // second Hide just stops the running tween and starts a new one.
        StartCoroutine(PoisonPill());

        // Move up
        float screenTop = Camera.main.orthographicSize;

        // iTween calls these callbacks by name on this object, so renaming OnShow or HideDelayed
        // breaks the chain.
        iTween.MoveTo(gameObject, iTween.Hash("y", screenTop, "speed", notificationAppearSpeed,
            "easeType", "linear", "onStart", "OnShow", 
            "onComplete", "HideDelayed"));
    }

    protected void HideDelayed()
    {
        Hide(disappearTime);
    }

    protected void Hide(float delay = 0)
    {
        Debug.Log("Hidding notification");

        // Stop auto hide destroy call
        iTween.Stop(gameObject);

        // Move out
        float screenTop = Camera.main.orthographicSize;

        iTween.MoveTo(gameObject, iTween.Hash("y", screenTop + 100f, "speed", notificationAppearSpeed,
            "delay", delay, "easeType", "linear", "onStart", "OnHide",
            "onComplete", "DestroyNotification"));
    }

    protected IEnumerator PoisonPill()
    {
        // Starts when Show starts, so it fires even if the slide-in never completes.
        yield return new WaitForSeconds(disappearTime * 2.2f);

        Hide();
    }
	
	protected void OnHide()
	{
		PlaySound(hideSound);
	}

    private void OnShow()
    {
        PlaySound(showSound);

		// The effect needs showSound to work out its delay. Without showSound no effect plays,
		// even when playEffect is true.
		if(showSound!=null && playEffect)
			StartCoroutine(PlayAfterDelay(effectSound, showSound.length + 0.2f));
    }

	private IEnumerator PlayAfterDelay(AudioClip clip, float delaySec)
	{
        yield return new WaitForSeconds(delaySec);
		Debug.Log("Playing sound after delay");
        PlaySound(clip);
	}

    private void PlaySound(AudioClip clip)
    {
        if (clip != null)
            AudioSource.PlayClipAtPoint(clip, transform.position);
    }

	/// <summary>
	/// Receives every action the switch does not handle, such as WeaponShop, Match, FriendsList,
	/// AddFriends and None. Here it only logs an error.
	/// </summary>
	protected virtual void OnAction(IngameNotification.Action action)
	{
		Debug.LogError("TODO OVERRIDE");
	}


    protected virtual void OnNotificationAction()
    {
		// Disabling the collider stops repeated taps from running the action again while the hide
		// animation plays.
		actionButton.GetComponent<BoxCollider>().enabled = false;

		Debug.Log("Notification action");
		
		ControlDialogTitles title = (ControlDialogTitles)FindObjectOfType(typeof(ControlDialogTitles));
		if(title != null) 
			title.CloseDialog();
		
		switch(action)
		{
            case IngameNotification.Action.Quests:
				CD.OnQuests();
			break;
            case IngameNotification.Action.ArmorShop:
				// Each gear action opens the shop on a fixed tab and passes armorItem, whatever
				// the action is.
				CD.ShowShopWithTab(3, armorItem);
			break;
            case IngameNotification.Action.LanceShop:
				CD.ShowShopWithTab(5, armorItem);
			break;
            case IngameNotification.Action.HorseShop:
				CD.ShowShopWithTab(6, armorItem);
			break;
            case IngameNotification.Action.ShieldShop:
				CD.ShowShopWithTab(0, armorItem);
			break;
			case IngameNotification.Action.MagicShop:
                // Opens the profile first, so the profile selector and ability container can exist
                // when FindObjectOfType looks for them.
                CD.OnProfile();
                ControlDialogProfileSelector magicProfileSelector = (ControlDialogProfileSelector)FindObjectOfType(typeof(ControlDialogProfileSelector));
                if (magicProfileSelector != null)
                {
                    magicProfileSelector.ShowShopsDialog(s => 
                        {   
                            s.OnMagicShop();
                        });
                }

                ControlDialogAbilitiesGroupContainer container = (ControlDialogAbilitiesGroupContainer)FindObjectOfType(typeof(ControlDialogAbilitiesGroupContainer));
                if(container != null && magicItem != null)
                {
                    container.SelectAbilityByName(magicItem.ability);
                }
			break;
			case IngameNotification.Action.AmuletShop:
				CD.OnProfile();
				
				// Finds the tab whose items include the amulet's productId, giving -1 if there is
				// none, and saves it so the buff shop opens on that tab.
				int index = Model.ShopProviders.ServerProvider.tabs.FindIndex(tab=>tab.items.Exists(item=>item.productId ==amuletItem.productId));
				DialogServerShopModal.SaveTab(TopMenuMODE.Buff, index);

                ControlDialogProfileSelector buffProfileSelector = (ControlDialogProfileSelector)FindObjectOfType(typeof(ControlDialogProfileSelector));
                if (buffProfileSelector != null)
                {
                    buffProfileSelector.ShowShopsDialog(s =>
                    {
                        s.OnBuffShop();
                    });
                }
			break;
			case IngameNotification.Action.GoldShop:
				DialogServerShopModal.SaveTab(TopMenuMODE.Gold, 0);
                CD.OnGoldShop();
			break;
			default:
				OnAction(action);
			break;
		}
		
		// Hides at once once the action has been dispatched, for every branch.
		Hide(0);
    }

    protected void LoadImg()
    {
        StartCoroutine(LoadImageRoutine());
    }

    /// <summary>
    /// With a null or empty URL the default image stays visible. Otherwise the default image is
    /// hidden and the icon is loaded, refreshed and scaled.
    /// </summary>
    private IEnumerator LoadImageRoutine()
    {
        // Load and set picture
        if (imgUrl != null && imgUrl != string.Empty)
        {
            defaultImage.SetActive(false);
            yield return StartCoroutine(Utils.UpdateSprite(icon, imgUrl));
			icon.ForceUpdate(true);
			Utils.ScaleObject(icon.gameObject, maxImageSize);
        }
    }

	protected void DestroyNotification()
    {
        Destroy(gameObject);
    }
}
