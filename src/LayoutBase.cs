/*
 * Base for row and column layouts that place a list of LayoutItem objects and report their total
 * size, so a layout can itself be an item in another layout. Refresh first refreshes nested
 * layouts; subclasses then stack the items and shift them with Offset by CalcOffset. Enabling
 * registers this layout as each item's parent, so the items can ask it to refresh.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(LayoutItem))]
public abstract class LayoutBase : Control, ILayout, ILayoutItem
{
	public Vector3 _spacing;
	public bool refreshOnStart;
	public List<LayoutItem> items;
	public bool use_static_values;
	protected Vector3 _size;
	public Vector3 spacingInner;
	public Vector3 alignment = new Vector3(0.5f, 0.5f, 0.5f);

	public LayoutBase parentLayout
	{
		get
		{
			return GetComponent<LayoutItem>().parentLayout;
		}
		set
		{
			GetComponent<LayoutItem>().parentLayout = value;
		}
	}

	public Vector3 itemSize(LayoutItem item)
	{
		// With use_static_values, spacing alone is the item's extent; otherwise it is the measured
		// size plus spacing.
		return use_static_values ? item.spacing : item.size + item.spacing;
	}

	public Vector3 size
	{
		get { return _size + _spacing; }
	}

	public Vector3 size_of_spacing
	{
		get { return _spacing; }
	}

	protected Vector3 CalcOffset()
	{
		// Alignment 0.5 on an axis gives no offset. Alignment 0 shifts by half the size, so a size
		// of 100 gives 50, and alignment 1 gives -50; results are rounded to whole units.
		Vector3 offset = size;
		offset.Scale(-alignment + new Vector3(0.5f, 0.5f, 0.5f));
		return new Vector3(Mathf.Round(offset.x), Mathf.Round(offset.y), Mathf.Round(offset.z));
	}

	protected void Offset(Vector3 offset)
	{
		foreach (LayoutItem item in items)
		{
			Vector3 position = item.transform.localPosition;
			item.transform.localPosition = position + offset;
		}
	}

	[ExecuteInEditMode]
	public virtual void Refresh()
	{
		foreach (LayoutItem item in items)
		{
			// Nested layouts are refreshed before this one, so their size is current when
			// subclasses read it through itemSize.
			if (item.gameObject.GetComponent<LayoutBase>())
			{
				item.gameObject.GetComponent<LayoutBase>().Refresh();
			}
		}
	}

	public void OnEnable()
	{
		foreach (Transform child in transform)
		{
			child.gameObject.active = true;
		}
		foreach (LayoutItem item in items)
		{
			item.parentLayout = this;
		}
	}

	public void OnDisable()
	{
		foreach (Transform child in transform)
		{
			child.gameObject.active = false;
		}
	}
}
