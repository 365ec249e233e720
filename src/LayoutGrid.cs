/*
 * Places active children in rows of columnCount: each row is centred along columnStep, successive
 * rows advance by rowStep, and offset is added to every position.
 */
using UnityEngine;

[AddComponentMenu("Layout/Grid")]
public class LayoutGrid : Layout
{
	public bool scaleChildren;
	public Vector3 offset = new Vector3(0f, 0f, 0f);
	public Vector3 rowStep = new Vector3(0f, 0f, 1f);
	public Vector3 columnStep = new Vector3(1f, 0f, 0f);
	public int columnCount = 10;

	public override void Refresh()
	{
		int index = 0;
		foreach (Transform child in transform)
		{
			if (!child.gameObject.active)
			{
				continue;
			}
			// index / columnCount is integer division done before the float conversion, so index
			// 13 with 10 columns gives row 1 and column 3; columnCount must not be zero.
			float row = index / columnCount;
			float column = index % columnCount;
			child.localPosition = rowStep * row + columnStep * (column - columnCount * 0.5f + 0.5f) + offset;
			if (scaleChildren)
			{
				child.localScale = Vector3.one;
			}
			index++;
		}
	}

	public override void Clear()
	{
		Utils.DestroyAllChildrenImmediate(transform);
	}
}
