/*
 * Lays active items out left to right, each centred in its slot after the previous ones. The width
 * is the sum of the item extents and the height and depth are the largest, and the row is then
 * shifted by alignment and centred.
 */
using UnityEngine;

[AddComponentMenu("Layout/Row")]
[ExecuteInEditMode]
public class LayoutRow : LayoutBase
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
				// With extents 30 and 50 wide, the first item lands at x 15 and the second at 55,
				// for a total width of 80.
				item.transform.localPosition = new Vector3(Mathf.Round(_size.x + itemExtent.x / 2f), position.y, position.z);
				_size.x += Mathf.Round(itemExtent.x);
				_size.y = Mathf.Round(Mathf.Max(_size.y, itemExtent.y));
				_size.z = Mathf.Round(Mathf.Max(_size.z, itemExtent.z));
			}
		}
		this.Offset(CalcOffset() - new Vector3(Mathf.Round(_size.x / 2f), 0f, 0f));
	}
}
