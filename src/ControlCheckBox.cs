/*
 * A check box that shows one of four child views, chosen by controlEnabled and controlChecked.
 * Awake finds the four children by name under GetView(). Each setter calls OnStateChanged only
 * when its value changes. A click while enabled flips the checked flag and then raises the event.
 */
using UnityEngine;

public class ControlCheckBox : ControlMultistate
{
	protected Transform enabledChecked;
	protected Transform disabledChecked;
	protected Transform enabledUnchecked;
	protected Transform disabledUnchecked;
	
	private bool _controlChecked = false;
	private bool _controlEnabled = true;
	
	public override void Awake ()
	{
		base.Awake();
		enabledChecked = GetView().Find("enabledChecked");
		disabledChecked = GetView().Find("disabledChecked");
		enabledUnchecked = GetView().Find("enabledUnchecked");
		disabledUnchecked = GetView().Find("disabledUnchecked");
		
		// All four children must exist, since gameObject is read from each one here and again in
		// GetCurrentView.
		viewManager = new ViewManager(enabledChecked.gameObject, disabledChecked.gameObject, enabledUnchecked.gameObject, disabledUnchecked.gameObject);
	}
	
	public virtual bool controlChecked
	{
		get { return _controlChecked; }
		set { if (value != _controlChecked) { _controlChecked = value; OnStateChanged(); } }
	}
	
	public bool controlEnabled
	{
		get { return _controlEnabled; }
		set { if (value != _controlEnabled) { _controlEnabled = value; OnStateChanged(); } }
	}
	
	protected override GameObject GetCurrentView()
	{
		if (!enabled || !gameObject.active)
			return null;
		if (controlEnabled)
		{
			if (controlChecked)
				return enabledChecked.gameObject;
			else
				return enabledUnchecked.gameObject;
		}
		else
		{
			if (controlChecked)
				return disabledChecked.gameObject;
			else
				return disabledUnchecked.gameObject;
		}
	}
	
	protected override void OnClick ()
	{
		if (controlEnabled)
		{
			// The setter refreshes the view before RaiseEvent, so the handler already sees the new
			// checked value; a disabled box ignores clicks.
			controlChecked = !controlChecked;
			RaiseEvent();
		}
	}
}
