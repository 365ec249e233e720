/*
 * Limits vertical scrolling to the height the rows extend past the visible area, measured from row
 * positions; with fewer than two rows both limits stay 0.
 */
using UnityEngine;

public class RankingScroll : ControlScroll
{
    public override void FitBoundaries()
    {
        minOffsetY = 0;
        maxOffsetY = 0;
        if (scrollLayer.gameObject.transform.childCount < 2)
        {
            return;
        }

        var elementHeight = scrollLayer.gameObject.transform.GetChild(1).position.y - scrollLayer.gameObject.transform.GetChild(0).position.y;
        var totalHeight = scrollLayer.gameObject.transform.GetChild(scrollLayer.gameObject.transform.childCount - 1).position.y - scrollLayer.gameObject.transform.GetChild(0).position.y + elementHeight;

        // Rows at y 0, -2, -4 give an element height of -2 and a total of -6; with extents 2 this
        // is 6 - 4 = 2.
        maxOffsetY = Mathf.Max(0, - totalHeight - 2*collider.bounds.extents.y);
    }
}
