using UnityEngine;

/// <summary>
/// A text field that shows a hint while nothing is typed in it.
/// </summary>
public class TextField : UITextField
{
	public SpriteText hintLabel;

	public string hint
	{
		set { hintLabel.Text = value; }
	}

	public override string Text
	{
		get { return base.Text; }
		set
		{
			base.Text = value;
			hintLabel.Hide(base.Text.Length > 0);
		}
	}
}
