/*
 * Holds scene references for one day's cell in the daily prize panel.
 */
using UnityEngine;

public class ControlDailyPrizeIcon : MonoBehaviour
{
    public SpriteText dayLabel;
    public SpriteText prizeLabel;
    public GameObject prizeIcon;
    public UIButtonCustom background;
}
