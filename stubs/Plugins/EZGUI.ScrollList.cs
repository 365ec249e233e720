// Stands in for EZ GUI (AnBSoft): the scroll list, which keeps its items under a "Mover" child.
using System.Collections.Generic;
using UnityEngine;

public class UIScrollList : MonoBehaviour, IUIObject
{
	public Vector2 viewableArea;
	protected GameObject mover;
	protected List<IUIListObject> items = new List<IUIListObject>();
	protected float scrollPos;

	protected virtual void Awake()
	{
		if (mover == null)
		{
			mover = new GameObject("Mover");
			mover.transform.parent = transform;
			mover.transform.localPosition = Vector3.zero;
		}
	}

	public int Count
	{
		get { return items.Count; }
	}

	/// <summary>
	/// An object without a list item of its own gets a UIListItemContainer, as a container prefab
	/// would carry.
	/// </summary>
	public IUIListObject AddItem(GameObject itemGO)
	{
		IUIListObject item = itemGO.GetComponent<IUIListObject>();
		if (item == null)
		{
			item = itemGO.AddComponent<UIListItemContainer>();
		}
		itemGO.transform.parent = mover.transform;
		items.Add(item);
		return item;
	}

	public IUIListObject GetItem(int index)
	{
		return items[index];
	}

	public void ClearList()
	{
		ClearList(false);
	}

	public void ClearList(bool destroy)
	{
		if (destroy)
		{
			foreach (IUIListObject item in items)
			{
				Destroy(item.gameObject);
			}
		}
		items.Clear();
	}

	public void ScrollListTo(float pos)
	{
		scrollPos = Mathf.Clamp01(pos);
	}
}
