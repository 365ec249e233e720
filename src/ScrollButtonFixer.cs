/*
 * Lets a button inside a scroll list item respond to touches. The button's collider is flattened
 * on z and moved to z -10000, and the list item's input is forwarded to the button when the touch
 * began inside the button's bounds or was released off it.
 */
using UnityEngine;

public class ScrollButtonFixer : MonoBehaviour
{
	public UIButtonCustom button;
	public MonoBehaviour item;

	private void Start()
	{
		// Without an item, nothing is set up and an error is logged.
		if (item == null)
		{
			Debug.LogError("item not setted");
			return;
		}

		BoxCollider box = (BoxCollider)button.collider;
		Vector3 size = box.size;
		size.z = 0f;
		box.size = size;
		Vector3 center = box.center;
		center.z = -10000f;
		box.center = center;

		UIListItem listItem = item.GetComponent<UIListItem>();
		if (listItem != null)
		{
			listItem.AddInputDelegate(new EZInputDelegate(TouchDelegate));
		}
	}

	private void TouchDelegate(ref POINTER_INFO ptr)
	{
		if (button != null && button.collider != null)
		{
			Vector3 point = Camera.main.ScreenToWorldPoint(ptr.origPos);
			Bounds bounds = button.collider.bounds;
			// The point takes the bounds' centre z, so only x and y decide whether it is
			// contained.
			point.z = bounds.center.z;
			if (bounds.Contains(point) || ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE_OFF)
			{
				ptr.targetObj = button;
				((AutoSpriteControlBase)button).OnInput(ptr);
			}
		}
	}
}
