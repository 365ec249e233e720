using UnityEngine;

/// <summary>
/// A control that looks like one of its child views, chosen by its state, and that clicks when a
/// touch ends on it.
/// </summary>
public abstract class ControlMultistate : Label
{
	public Color colorNormal = new Color(1, 1, 1, 1);
	public Color colorPressed = new Color(0.5f, 0.5f, 0.5f, 1);
	public Color colorDisabled = new Color(0.5f, 0.5f, 0.5f, 0.5f);
	public GameObject tintableImage;

	protected ViewManager viewManager;

	protected Transform GetView()
	{
		return transform;
	}

	protected abstract GameObject GetCurrentView();

	/// <summary>
	/// Without a view manager (a control without views) the views stay as they are.
	/// </summary>
	protected virtual void OnStateChanged()
	{
		if (viewManager != null)
			viewManager.Show(GetCurrentView());
	}

	protected virtual void OnClick()
	{
		RaiseEvent();
	}

	public override void Start()
	{
		OnStateChanged();
	}

	protected void OnEnable()
	{
		OnStateChanged();
	}

	protected void OnDisable()
	{
		OnStateChanged();
	}

	public override void OnTouchEvent(Touch touch, RaycastHit hit)
	{
		if (touch.phase == TouchPhase.Ended && MouseInput.FindControlHit(this, touch, out hit))
			OnClick();
	}

	public override void OnTouchEvent(iPhoneTouch touch, RaycastHit hit)
	{
		if (touch.phase == iPhoneTouchPhase.Ended && MouseInput.FindControlHit(this, touch, out hit))
			OnClick();
	}
}
