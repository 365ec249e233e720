using System;
using UnityEngine;

/// <summary>
/// A plain tappable control without views: a tap raises its event and OnClickEvent.
/// </summary>
public class ControlTouch : ControlMultistate
{
	public static event Action OnClickEvent;

	protected override GameObject GetCurrentView()
	{
		return null;
	}

	protected override void OnClick()
	{
		base.OnClick();
		if (OnClickEvent != null)
			OnClickEvent();
	}
}
