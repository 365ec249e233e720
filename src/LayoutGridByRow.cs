using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Layout/Grid")]
public class LayoutGridByRow : Layout
{
	public Vector3 rowStep = new Vector3(0f, 0f, 0f);

	public override void OnEnable()
	{
		Refresh();
	}

	public override void Refresh()
	{
		List<Transform> children = new List<Transform>();
		int count = 0;
		foreach (Transform child in transform)
		{
			// Inactive children are skipped, so they neither take a slot nor shift the centering.
			if (!child.gameObject.active)
			{
				continue;
			}
			children.Add(child);
			count++;
		}

		// Sorting by name makes placement follow child names rather than hierarchy order.
		children.Sort((c1, c2) => c1.name.CompareTo(c2.name));

		int index = 0;
		foreach (Transform child in children)
		{
			float position = index % count;
			// Centres the row on the parent: with three children, offsets are -1, 0 and 1 times
			// rowStep.
			child.localPosition = rowStep * (position - count * 0.5f + 0.5f);
			index++;
		}
	}

	public override void Clear()
	{
		Utils.DestroyAllChildrenImmediate(transform);
	}
}
