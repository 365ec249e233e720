using UnityEngine;

/// <summary>
/// A label drawn in a TrueType font by the TextMesh on its object, for text any player may type.
/// </summary>
public class SpriteLabelTtf : ISpriteLabel
{
	public override string Text
	{
		get { return GetComponent<TextMesh>().text; }
		set { GetComponent<TextMesh>().text = value; }
	}
}
