using UnityEngine;

/// <summary>
/// A label over the SpriteText on its object: its text and tint, in the hieroglyph font in the
/// locales that need one.
/// </summary>
public class SpriteLabel : ISpriteLabel
{
	public TextAsset fontNormal;
	public Material materialNormal;
	public TextAsset fontHier;
	public Material materialHier;
	[HideInInspector]
	public SpriteText spriteText;

	void Awake()
	{
		spriteText = GetComponent<SpriteText>();
		if (Locale.IsHierLocale())
			spriteText.SetFont(fontHier, materialHier);
	}

	public override string Text
	{
		get { return spriteText.Text; }
		set { spriteText.Text = value; }
	}

	public Color tintColor
	{
		get { return spriteText.color; }
		set { spriteText.color = value; }
	}
}
