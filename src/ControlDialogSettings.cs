/*
 * Runs the settings dialog. It shows the current locale's name and flag, toggles sound, and fades
 * a credits panel in and out. It swaps the locale button for a list of languages and opens
 * external pages. On Start it shows a Chartboost interstitial when the feature flag is on and the
 * player is not premium. The handler methods have no callers in this class.
 */
using UnityEngine;
using ChartboostSDK;

/// <summary>
/// Dialog settings controller
/// </summary>
public class ControlDialogSettings : ControlDialog
{
    public GameObject soundOn;
    public GameObject soundOff;
    public GameObject credits;
    public SpriteTiledCenter background;
    public GameObject locales;
    public Sprite localeFlag;
    public ISpriteLabel localeName;

    #region Monobehaviour
    public override void Awake()
    {
        base.Awake();
        // The label key is built from the locale id, and the flag texture is loaded from Resources
        // by the flag name.
        localeName.Text = Locale.T("locale_button_" + Locale.GetLocaleId());
        Texture2D icon = (Texture2D)Resources.Load("Textures/flags_icons/" + Locale.GetLocaleFlag(), typeof(Texture));
        Utils.UpdateSpriteFromTexture(localeFlag, icon);
    }
    
    public override void Start()
    {
        OpenChartboost();
        base.Start();
        
        // Credits start hidden, and the sound icons are synced to the current mute state.
        credits.SetActiveRecursively(false);
        UpdateSoundIcon();
    }
    #endregion
    
    #region chartboost

    /// <summary>
    /// Open Chartboost only once, while dialog lives
    /// </summary>
    void OpenChartboost()
    {
        if (FeatureUpdateManager.Chartboost && !CD.player.premium)
        {
            Debug.Log("Opening Chartboost: settings");
            Chartboost.showInterstitial(CBLocation.locationFromName("Settings"));
        }
    }
    #endregion chartboost

    #region Events

    void OnShowCredits()
    {
        credits.SetActiveRecursively(true);
        iTween.ColorTo(credits, iTween.Hash("a", 1f, "time", 0.3f));
        // While credits show, the background is reparented under the credits object; OnHideCredits
        // moves it back under this dialog.
        Utils.SetParent(background.transform, credits.transform);
    }

    void OnHideCredits()
    {
        // When credits are already inactive there is nothing to fade, so it returns.
        if (!credits.active)
        {
            return;
        }
        Utils.SetParent(background.transform, this.transform);
        // The fade-out finishes by sending DisableCredits to this object, so the panel is
        // deactivated only once it is transparent.
        iTween.ColorTo(credits, iTween.Hash("a", 0f, "time", 0.3f, "oncompletetarget", this.gameObject, "oncomplete", "DisableCredits"));
    }

    void DisableCredits()
    {
        credits.SetActiveRecursively(false);
    }

    void OnWakeupLink()
    {
        UrlHelper.OpenURL("http://studio.example");
    }
    
    void OnNews()
    {
        UrlHelper.OpenURL("http://game.example/");
    }

    void OnSetLocale(Locale.Language locale)
    {
        // Stops a pending HideLocales invoke before the locale changes.
        CancelInvoke("HideLocales");
        Locale.ChangeLocale(locale);
    }
    
    void OnSetLocaleRu()
    {
        OnSetLocale(Locale.Language.ru);
    }
    
    void OnSetLocaleEn()
    {
        OnSetLocale(Locale.Language.en);
    }
    
    void OnSetLocaleEs()
    {
        OnSetLocale(Locale.Language.es);
    }
    
    void OnSetLocaleJa()
    {
        OnSetLocale(Locale.Language.ja);
    }

    void OnSetLocaleTh()
    {
        OnSetLocale(Locale.Language.th);
    }

    void OnSetLocaleZhcn()
    {
        OnSetLocale(Locale.Language.zhcn);
    }

    void OnSetLocaleZhtw()
    {
        OnSetLocale(Locale.Language.zhtw);
    }

    void OnChangeLocale()
    {
        locales.SetActive(true);
        iTween.ColorFrom(locales, new Color(1, 1, 1, 0), 1);
        // The locale button (the label's parent) is hidden while the list shows; HideLocales
        // restores it with a fade-in.
        localeName.transform.parent.gameObject.SetActive(false);
    }

    void HideLocales()
    {
        locales.SetActive(false);
        var localeObj = localeName.transform.parent.gameObject;
        localeObj.SetActive(true);
        iTween.ColorFrom(localeObj, new Color(1, 1, 1, 0), 1);
    }

    void OnSound()
    {
        if (Music.Instance.IsMuted())
        {
            Music.Instance.SoundOn();
        }
        else
        {
            Music.Instance.SoundOff();
        }
        
        UpdateSoundIcon();
    }

    void UpdateSoundIcon()
    {
        // Exactly one of the two icons is active, matching the mute state.
        soundOn.SetActive(!Music.Instance.IsMuted());
        soundOff.SetActive(Music.Instance.IsMuted());
    }

    void OnHelp()
    {
        UrlHelper.OpenURL("http://game.example/faq.html");
    }
    #endregion
}
