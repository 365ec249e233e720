/*
 * Marks an object as an entry in a LayoutBase and measures it: size prefers a nested layout's
 * size, then a UIButton's width and height, then the renderer bounds. Each frame it asks its
 * parent layout to refresh when the renderer's extents have changed.
 */
using UnityEngine;

[AddComponentMenu("Layout/Item")]
public class LayoutItem : Control, ILayoutItem
{
	public Vector3 spacing;
	private Vector3 extents = Vector3.zero;

	private void Start()
	{
	}

	private bool boundsChanged()
	{
		if (parentLayout == null)
		{
			return false;
		}
		// Extents are cached so the parent refreshes once per change rather than every frame;
		// because the cache starts at zero, any renderer with nonzero extents counts as changed on
		// the first check.
		Vector3 current = renderer.bounds.extents;
		if (extents.x == current.x && extents.y == current.y && extents.z == current.z)
		{
			return false;
		}
		extents = renderer.bounds.extents;
		return true;
	}

	public LayoutBase parentLayout { get; set; }

	private void Update()
	{
		if (renderer && boundsChanged())
		{
			parentLayout.Refresh();
		}
	}

	public virtual Vector3 size
	{
		get
		{
			if (GetComponent<LayoutBase>())
			{
				return GetComponent<LayoutBase>().size;
			}
			// A missing or disabled renderer makes the item measure as zero.
			if (!renderer || !renderer.enabled)
			{
				return Vector3.zero;
			}
			UIButton button = GetComponent<UIButton>();
			if (button != null)
			{
				return new Vector3(button.width, button.height, 1f);
			}
			return renderer.bounds.size;
		}
	}
}
