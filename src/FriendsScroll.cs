/*
 * Sets the scroll range from the spacing of the layer's first two children.
 */
using UnityEngine;

public class FriendsScroll : ControlScroll
{
	public override void FitBoundaries()
	{
		minOffsetY = 0;
		maxOffsetY = 0;

		if(scrollLayer.transform.childCount < 2) return;
		var dy = scrollLayer.transform.GetChild(1).position.y - scrollLayer.transform.GetChild(0).position.y;
		var maxy = scrollLayer.transform.GetChild(scrollLayer.transform.childCount - 1).position.y - scrollLayer.transform.GetChild(0).position.y + dy;
		
		// Five rows 10 apart downward give maxy -50; with extents 15, maxOffsetY is 50 - 30 = 20.
		maxOffsetY = Mathf.Max(0, -maxy - 2 * collider.bounds.extents.y);
	}
}
