/*
 * Spreads active children along columnStep, centred on the local origin; inactive children are
 * skipped and keep their position.
 */
using UnityEngine;

[AddComponentMenu("Layout/Centered")]
public class LayoutCentered : Layout
{
	public Vector3 columnStep = new Vector3(1f, 0f, 0f);

	public override void Refresh()
	{
		int activeCount = 0;
		foreach (Transform child in transform)
		{
			if (child.gameObject.active)
			{
				activeCount++;
			}
		}

		int index = 0;
		foreach (Transform child in transform)
		{
			if (!child.gameObject.active)
			{
				continue;
			}
			// With 3 active children and a step of (1,0,0), indices 0, 1 and 2 land at x -1, 0 and
			// 1.
			child.localPosition = columnStep * (index - activeCount * 0.5f + 0.5f);
			index++;
		}
	}
}
