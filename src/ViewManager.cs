using UnityEngine;

/// <summary>
/// Shows the view of a control's current state and hides its other views. A missing view is null
/// and is skipped.
/// </summary>
public class ViewManager
{
	protected GameObject[] views;

	public ViewManager(params GameObject[] views)
	{
		this.views = views;
	}

	public ViewManager(params Transform[] views)
	{
		this.views = new GameObject[views.Length];
		for (int i = 0; i < views.Length; i++)
		{
			if (views[i] != null)
				this.views[i] = views[i].gameObject;
		}
	}

	public void Show(GameObject current)
	{
		foreach (GameObject view in views)
		{
			if (view != null)
				view.SetActiveRecursively(view == current);
		}
	}
}
