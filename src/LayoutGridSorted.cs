/*
 * Uses the same grid placement as LayoutGrid, but children are sorted by name first, so placement
 * follows names rather than hierarchy order. Children are not rescaled here.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Layout/Grid")]
public class LayoutGridSorted : LayoutGrid
{
	public override void Refresh()
	{
		List<Transform> children = new List<Transform>();
		foreach (Transform child in transform)
		{
			children.Add(child);
		}

		// string.CompareTo compares text, not numbers, so "Item10" sorts before "Item2".
		children.Sort((t1, t2) => t1.name.CompareTo(t2.name));

		int index = 0;
		foreach (Transform child in children)
		{
			if (!child.gameObject.active)
			{
				continue;
			}
			float row = index / columnCount;
			float column = index % columnCount;
			child.localPosition = rowStep * row + columnStep * (column - columnCount * 0.5f + 0.5f) + offset;
			index++;
		}
	}
}
