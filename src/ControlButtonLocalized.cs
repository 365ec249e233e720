/*
 * A button whose three state sprites get localized textures at Start. Each texture is loaded from
 * resource plus the locale id plus a per-state postfix, and is put on a copied material. The
 * button can also be switched to disabled once setup ends.
 */
using System;
using UnityEngine;

public class ControlButtonLocalized : ControlButtonParentEvent
{
	public bool disableAtStart = false;
	protected String locale;
	public string resource = "Textures/Play/play_";
	public string enabledNormalPostfix = "_off";
	public string enabledPressedPostfix = "_on";
	public string disabledNormalPostfix = "_disabled";

    /// <summary>
    /// Start runs after every Awake, so the child transforms that ControlButton.Awake found are
    /// already set here, and localization happens before base.Start.
    /// </summary>
    public override void Start ()
	{
		//нужно инициализировать гуи языка раньше ControlButton
		locale = Locale.GetLocaleId ();
		LocalizeSprite(enabledNormal, enabledNormalPostfix);
		LocalizeSprite(disabledNormal, disabledNormalPostfix);
		LocalizeSprite(enabledPressed, enabledPressedPostfix);

		base.Start ();
		if (disableAtStart)
			controlEnabled = false;
	}

    //спрайты соответствуют какому-то скрипту, для которого будет подгружена текстура
    protected void LocalizeSprite(Transform t, string name)
    {
        if (t == null)
        {
            return; //skip
        }
        Sprite sprite = t.GetComponent<Sprite>();
        if (sprite == null)
        {
            return; //skip
        }
        Texture2D texture = LoadTexture(name);
        if (texture == null)
        {
            return; //skip
        }
        // The material is copied first, so the new texture does not change other sprites that
        // share the original material.
        sprite.material = Instantiate(sprite.material) as Material;
        sprite.material.mainTexture = texture;
        // force sprite to update the properties
        sprite.LateUpdate();
    }

    protected Texture2D LoadTexture(string name)
    {
        // For example, with locale id X and the postfix "_off", the defaults load
        // "Textures/Play/play_X_off"; if no resource exists at that path, LocalizeSprite keeps the
        // old texture.
        return (Texture2D)Resources.Load(resource + locale + name);
    }
}
