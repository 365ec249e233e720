/*
 * Setting Text updates the label and shows one background chosen by text length. Under 8
 * characters picks index 0, 8 or 9 picks index 1, and 10 or more picks index 2; the other
 * backgrounds are hidden.
 */
using UnityEngine;

public class MapTextPanel : MonoBehaviour
{
    public SpriteLabel titleLabel;
    public UIButtonCustom[] backgrounds;

    public string Text
    {
        get
        {
            return titleLabel.Text;
        }
        set
        {
            titleLabel.Text = value;

            int backgroundIndex = 1;

            // "Castle", with 6 characters, picks background 0.
            if (value.Length < 8)
            {
                backgroundIndex = 0;
            }
            else if (value.Length < 10)
            {
                backgroundIndex = 1;
            }
            else
            {
                backgroundIndex = 2;
            }

            for (int i = 0; i < backgrounds.Length; ++i)
            {
                backgrounds[i].gameObject.SetActiveRecursively(backgroundIndex == i);
            }
        }
    }
}
