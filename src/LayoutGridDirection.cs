/*
 * Places active children on a grid with itemsInDirectionCount entries per line. When isVertical is
 * set, the column index advances first and wraps to the next row; otherwise the row index advances
 * first and wraps to the next column. Columns are centred along columnStep.
 */
using UnityEngine;

public class LayoutGridDirection : Layout
{
	public Vector3 offset = new Vector3(0f, 0f, 0f);
	public Vector3 rowStep = new Vector3(0f, 0f, 1f);
	public Vector3 columnStep = new Vector3(1f, 0f, 0f);
	public int itemsInDirectionCount = 10;
	public bool isVertical = true;

	public override void Refresh()
	{
		int row = 0;
		int column = 0;
		foreach (Transform child in transform)
		{
			if (!child.gameObject.active)
			{
				continue;
			}
			// With 4 per line in vertical mode, the fifth child gets row 1, column 0.
			child.localPosition = rowStep * (float)row + columnStep * (column - itemsInDirectionCount * 0.5f + 0.5f) + offset;
			if (isVertical)
			{
				column++;
				if (column == itemsInDirectionCount)
				{
					column = 0;
					row++;
				}
			}
			else
			{
				row++;
				if (row == itemsInDirectionCount)
				{
					row = 0;
					column++;
				}
			}
		}
	}

	public override void Clear()
	{
		Utils.DestroyAllChildrenImmediate(transform);
	}
}
