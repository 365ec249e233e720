/*
 * Stacks active items downward, each centred in its own slot below the previous ones. The column's
 * height is the sum of the item extents and its width and depth are the largest, and the whole
 * stack is then shifted by alignment.
 */
using UnityEngine;

[AddComponentMenu("Layout/Col")]
[ExecuteInEditMode]
public class LayoutCol : LayoutBase
{
	public void Start()
	{
		if (refreshOnStart)
		{
			Refresh();
		}
	}

	public override void Refresh()
	{
		base.Refresh();
		_size = Vector3.zero;
		Vector3 itemExtent = Vector3.zero;
		Vector3 position = Vector3.zero;
		foreach (LayoutItem item in items)
		{
			if (item.gameObject.active)
			{
				itemExtent = itemSize(item) + spacingInner;
				position = item.transform.localPosition;
				// With extents 20 and 40 high, the first item lands at y -10 and the second at
				// -40, for a total height of 60.
				item.transform.localPosition = new Vector3(position.x, Mathf.Round(-_size.y - itemExtent.y / 2f), position.z);
				_size.x = Mathf.Round(Mathf.Max(_size.x, itemExtent.x));
				_size.y += Mathf.Round(itemExtent.y);
				_size.z = Mathf.Round(Mathf.Max(_size.z, itemExtent.z));
			}
		}
		this.Offset(-CalcOffset() + new Vector3(0f, Mathf.Round(_size.y / 2f), 0f));
	}
}
