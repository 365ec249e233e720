/*
 * Supplies the anchor's width and height from the BoxCollider's size on x and y, resizing only
 * that axis; without a collider, sizes read as zero and resizes are ignored.
 */
using UnityEngine;

public class PDBoxColliderAnchor : PDAnchor
{
	protected BoxCollider box
	{
		get { return GetComponent<BoxCollider>(); }
	}

	public override float GetWidth()
	{
		if (!box)
		{
			return 0f;
		}
		return box.size.x;
	}

	public override void SetWidth(float width)
	{
		if (!box)
		{
			return;
		}
		Vector3 size = box.size;
		size.x = width;
		box.size = size;
	}

	public override float GetHeight()
	{
		if (!box)
		{
			return 0f;
		}
		return box.size.y;
	}

	public override void SetHeight(float height)
	{
		if (!box)
		{
			return;
		}
		Vector3 size = box.size;
		size.y = height;
		box.size = size;
	}
}
