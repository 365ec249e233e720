/*
 * A touchable button that shows one of three child views: disabledNormal when controlEnabled is
 * false, otherwise enabledPressed or enabledNormal depending on the pressed flag. Awake finds
 * those children by name under GetView() and hands them to a ViewManager. Touch events and changes
 * to controlEnabled update the state and call OnStateChanged. Clicks reach the base handler only
 * while the button is enabled.
 */
using System;
using UnityEngine;

public class ControlButton : ControlMultistate
{
	//Name of the view in hierarchy
	protected Transform disabledNormal;
	protected Transform enabledPressed;
	protected Transform enabledNormal;
	
	/// <summary>
	/// Only the touch handlers change this flag; it stays true for as long as a finger is held on
	/// the button.
	/// </summary>
	private bool _isPressed = false;
	protected bool isPressed
	{
		get { return _isPressed; }
	}
	private bool _controlEnabled = true;
	
	public override void Awake ()
	{
		base.Awake();
		disabledNormal = GetView().Find("disabledNormal");
		enabledPressed = GetView().Find("enabledPressed");
		enabledNormal = GetView().Find("enabledNormal");
		viewManager = new ViewManager(disabledNormal, enabledPressed, enabledNormal);
	}
	
	public bool controlEnabled
	{
		get { return _controlEnabled; }
		// Assigning the current value does nothing, so OnStateChanged runs only on a real change.
		set { if (value != _controlEnabled) { _controlEnabled = value; OnStateChanged(); } }
	}
	
	protected override GameObject GetCurrentView()
	{
		// A disabled component or an inactive object shows no view, and a child view that was not
		// found also yields null.
		if (!enabled || !gameObject.active)
			return null;
		if (controlEnabled)
		{
			if (_isPressed)
				return enabledPressed == null ? null : enabledPressed.gameObject;
			else
				return enabledNormal == null ? null : enabledNormal.gameObject;
		}
		return disabledNormal == null ? null : disabledNormal.gameObject;
	}
	
	public override void OnTouchEvent(Touch touch, RaycastHit hit)
	{
		// Began, Moved and Stationary keep the press; any other phase, such as lifting the finger,
		// releases it and, while enabled, switches back to enabledNormal.
		if (touch.phase == TouchPhase.Began || touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary)
		{
			_isPressed = true;
			OnStateChanged();
		}
		else
		{
			_isPressed = false;
			OnStateChanged();
		}
		base.OnTouchEvent(touch, hit);
	}
	
	public override void OnTouchEvent (iPhoneTouch touch, RaycastHit hit)
	{
		if (touch.phase == iPhoneTouchPhase.Began || touch.phase == iPhoneTouchPhase.Moved || touch.phase == iPhoneTouchPhase.Stationary)
		{
			_isPressed = true;
			OnStateChanged();
		}
		else
		{
			_isPressed = false;
			OnStateChanged();
		}
		base.OnTouchEvent(touch, hit);
	}
	
	protected override void OnClick ()
	{
		if (controlEnabled)
			base.OnClick();
	}
	
	public static ControlButton Find(Component root, string path)
	{
		// Throws a plain Exception when root has no child at this path.
		Transform tr = root.transform.Find(path);
		if (tr == null)
			throw new Exception ("Invalid path");
		return Find(tr);
	}
	
	public static ControlButton Find(Component root)
	{
		return (ControlButton)root.GetComponent(typeof(Label));
	}
}
