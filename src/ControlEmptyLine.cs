/*
 * A list row that only shows a caption, set through `Init`.
 */
using UnityEngine;

public class ControlEmptyLine : Control
{
    public SpriteLabel text;

    public void Init(string text)
    {
        this.text.Text = text;
    }
}
