using UnityEngine;

/// <summary>
/// A label over the SpriteText on its object: its text, tinted by tintColor, in the hieroglyph
/// font in the locales that need one.
/// </summary>
public class SpriteLabel : ISpriteLabel
{
	public Color tintColor = Color.white;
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

	void LateUpdate()
	{
		spriteText.color = tintColor;
	}
}
