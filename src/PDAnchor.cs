/*
 * Keeps an object pinned to chosen screen edges. RecalculatePadding, run by UpdateScreenSize,
 * measures the distances from the object's edges to a frame at the 960x640 design aspect.
 * LoadScreenSizeSettings, run from Start, reapplies those paddings at the real screen aspect,
 * moving the object and stretching it when it is anchored to both opposite edges. Width and height
 * come from subclass overrides; the base reports zero and ignores resizes.
 */
using UnityEngine;

public class PDAnchor : PlatformDependency
{
	public bool left;
	public bool right;
	public bool top;
	public bool bottom;
	public float topPadding;
	public float bottomPadding;
	public float leftPadding;
	public float rightPadding;

	public override void UpdateScreenSize()
	{
		RecalculatePadding();
		base.UpdateScreenSize();
	}

	public virtual float GetWidth()
	{
		return 0f;
	}

	public virtual float GetHeight()
	{
		return 0f;
	}

	public virtual void SetWidth(float width)
	{
	}

	public virtual void SetHeight(float height)
	{
	}

	protected void RecalculatePadding()
	{
		Camera camera = Camera.mainCamera;
		Vector3 position = transform.position;
		// Half-extents of the view in world units at the design aspect; the orthographic size is
		// half the view height.
		float halfWidth = camera.orthographicSize * GetAspect();
		float halfHeight = camera.orthographicSize;

		if (left && right)
		{
			// With both sides anchored, each padding is the gap between that screen edge and the
			// nearest edge of the object.
			leftPadding = position.x + halfWidth - GetWidth() / 2f;
			rightPadding = halfWidth - position.x - GetWidth() / 2f;
		}
		else if (left)
		{
			leftPadding = position.x + halfWidth - GetWidth() / 2f;
		}
		else if (right)
		{
			rightPadding = -position.x + halfWidth - GetWidth() / 2f;
		}

		if (top && bottom)
		{
			topPadding = halfHeight - position.y - GetHeight() / 2f;
			bottomPadding = position.y + halfHeight - GetHeight() / 2f;
		}
		else if (top)
		{
			topPadding = -position.y + halfHeight - GetHeight() / 2f;
		}
		else if (bottom)
		{
			bottomPadding = position.y + halfHeight - GetHeight() / 2f;
		}
	}

	public override void LoadScreenSizeSettings()
	{
		base.LoadScreenSizeSettings();
		Camera camera = Camera.mainCamera;
		Vector3 position = transform.position;
		// The real aspect is used here, so paddings measured at the design aspect carry over to
		// wider or narrower screens.
		float halfWidth = camera.orthographicSize * GetRealAspect();
		float halfHeight = camera.orthographicSize;

		if (left && right)
		{
			// The centre sits midway between the padded edges, so paddings of 10 and 30 put x at
			// -10, and the width fills the remaining span.
			position.x = (leftPadding - rightPadding) / 2f;
			SetWidth(halfWidth * 2f - leftPadding - rightPadding);
		}
		else if (left)
		{
			position.x = -halfWidth + GetWidth() / 2f + leftPadding;
		}
		else if (right)
		{
			position.x = halfWidth - GetWidth() / 2f - rightPadding;
		}

		if (top && bottom)
		{
			position.y = (-topPadding + bottomPadding) / 2f;
			SetHeight(halfHeight * 2f - topPadding - bottomPadding);
		}
		else if (top)
		{
			position.y = halfHeight - GetHeight() / 2f - topPadding;
		}
		else if (bottom)
		{
			position.y = -halfHeight + GetHeight() / 2f + bottomPadding;
		}

		// Only x and y change; z keeps its current local value.
		transform.localPosition = new Vector3(position.x, position.y, transform.localPosition.z);
	}
}
