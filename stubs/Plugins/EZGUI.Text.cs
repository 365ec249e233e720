// Stands in for EZ GUI (AnBSoft): SpriteText, a text label laid out in fixed-width characters.
using UnityEngine;

public class SpriteText : MonoBehaviour
{
	public enum Anchor_Pos
	{
		Upper_Left,
		Upper_Center,
		Upper_Right,
		Middle_Left,
		Middle_Center,
		Middle_Right,
		Lower_Left,
		Lower_Center,
		Lower_Right
	}

	/// <summary>
	/// Width of one character as a share of characterSize.
	/// </summary>
	public const float charWidth = 0.5f;

	public string text = "";
	public Anchor_Pos anchor;
	public float characterSize = 1f;
	public float maxWidth;
	public Color color = Color.white;
	public TextAsset font;

	public string Text
	{
		get { return text; }
		set { text = value; }
	}

	public float BaseHeight
	{
		get { return characterSize; }
	}

	public Vector3 TopLeft
	{
		get { return Corner(0f, 0f); }
	}

	public Vector3 BottomRight
	{
		get { return Corner(1f, 1f); }
	}

	/// <summary>
	/// Lines break at '\n', and at the last space that keeps a line within maxWidth (when set).
	/// A break at a space replaces it, so plain and display indices are the same.
	/// </summary>
	protected string DisplayText()
	{
		char[] chars = text.ToCharArray();
		if (maxWidth > 0f)
		{
			int perLine = Mathf.Max(1, (int)(maxWidth / (characterSize * charWidth)));
			int lineStart = 0;
			int lastSpace = -1;
			for (int i = 0; i < chars.Length; i++)
			{
				if (chars[i] == '\n')
				{
					lineStart = i + 1;
					lastSpace = -1;
					continue;
				}
				if (chars[i] == ' ')
				{
					lastSpace = i;
				}
				if (i - lineStart >= perLine && lastSpace > lineStart)
				{
					chars[lastSpace] = '\n';
					lineStart = lastSpace + 1;
					lastSpace = -1;
				}
			}
		}
		return new string(chars);
	}

	public int GetDisplayLineCount()
	{
		return DisplayText().Split('\n').Length;
	}

	public int PlainIndexToDisplayIndex(int plainCharIndex)
	{
		return plainCharIndex;
	}

	/// <summary>
	/// Local corner of the text block: (0, 0) is top left, (1, 1) bottom right, placed by the anchor.
	/// </summary>
	protected Vector3 Corner(float u, float v)
	{
		string[] lines = DisplayText().Split('\n');
		int widest = 0;
		foreach (string line in lines)
		{
			widest = Mathf.Max(widest, line.Length);
		}
		float w = widest * characterSize * charWidth;
		float h = lines.Length * characterSize;
		int column = (int)anchor % 3;
		int row = (int)anchor / 3;
		return new Vector3(w * (u - column * 0.5f), h * (row * 0.5f - v), 0f);
	}

	/// <summary>
	/// World position of the top left of the character at charIndex of the display text.
	/// </summary>
	public Vector3 GetInsertionPointPos(int charIndex)
	{
		string shown = DisplayText();
		int lineStart = shown.LastIndexOf('\n', Mathf.Max(0, charIndex - 1)) + 1;
		int line = shown.Substring(0, lineStart).Split('\n').Length - 1;
		Vector3 offset = new Vector3((charIndex - lineStart) * characterSize * charWidth, -line * characterSize, 0f);
		return transform.position + TopLeft + offset;
	}

	public void Hide(bool tf)
	{
		if (renderer != null)
		{
			renderer.enabled = !tf;
		}
	}

	public void SetCharacterSize(float size)
	{
		characterSize = size;
	}

	public void SetFont(TextAsset newFont, Material fontMaterial)
	{
		font = newFont;
		if (renderer != null)
		{
			renderer.material = fontMaterial;
		}
	}
}
