/*
 * Supplies the anchor's width and height from the SpriteRoot on the same object, reading and
 * writing its width and height; with no sprite, sizes read as zero and resizes do nothing.
 */
using UnityEngine;

public class PDSpriteAnchor : PDAnchor
{
	protected SpriteRoot sprite
	{
		get { return GetComponent<SpriteRoot>(); }
	}

	public override float GetWidth()
	{
		if (!sprite)
		{
			return 0f;
		}
		return sprite.width;
	}

	public override void SetWidth(float width)
	{
		if (!sprite)
		{
			return;
		}
		sprite.width = width;
	}

	public override float GetHeight()
	{
		if (!sprite)
		{
			return 0f;
		}
		return sprite.height;
	}

	public override void SetHeight(float height)
	{
		if (!sprite)
		{
			return;
		}
		sprite.height = height;
	}
}
