using UnityEngine;

/// <summary>
/// Takes the raw touches of the control it is on.
/// </summary>
public interface IOnTouchEvent
{
	void OnTouchEvent(Touch touch, RaycastHit hit);

	void OnTouchEvent(iPhoneTouch touch, RaycastHit hit);
}
