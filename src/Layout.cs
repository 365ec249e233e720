/*
 * Base for components that arrange their children: subclasses override Refresh to place them.
 * Enabling the component or adding a control re-runs Refresh, enabling also activates every direct
 * child, and disabling deactivates every direct child.
 */
using UnityEngine;

public class Layout : MonoBehaviour
{
	private void Start()
	{
		Refresh();
	}

	public virtual void Refresh()
	{
	}

	public virtual void Clear()
	{
	}

	public void AddControl(GameObject control)
	{
		Utils.SetParent(control.transform, transform);
		Refresh();
	}

	public virtual void OnEnable()
	{
		foreach (Transform child in transform)
		{
			child.gameObject.active = true;
		}
		Refresh();
	}

	public virtual void OnDisable()
	{
		foreach (Transform child in transform)
		{
			child.gameObject.active = false;
		}
	}
}
