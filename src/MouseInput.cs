/*
 * Sends each touch to a single focused Control. On Began, a ray from the camera captured in Awake
 * picks the nearest hit collider that carries a Control. That control becomes focus and receives
 * the Began, every Moved and the Ended event, after which focus is cleared. Setting focus tells
 * the old control it lost focus and the new one it gained it. The static helpers use the same
 * camera, so Awake must run before other code calls them.
 */
using UnityEngine;

public class MouseInput : MonoBehaviour
{
	public static MouseInput instance;
	protected static Camera guiCamera;
	protected Control _focus;
	protected RaycastHit focusHit;

	/// <summary>
	/// When focus changes, OnLostFocus goes to the old control before OnGotFocus goes to the new
	/// one. Assigning the same control again calls both on it, and null skips the matching call.
	/// </summary>
	public Control focus
	{
		get{return _focus;} 
		set
		{
			if (_focus!=null)
			{
				_focus.OnLostFocus();
			}
			_focus = value;
			if (value!=null)
			{
				value.OnGotFocus();
			}
		}
	}
	private void Awake ()
	{
		instance = this;
		guiCamera = Camera.mainCamera;
	}
	
	private void OnDisable ()
	{
		// Clearing focus here sends OnLostFocus, so no control stays focused while this component
		// is off.
		focus = null;
	}

	private void Update ()
    {
        // Focus is one field shared by all touches of the frame, handled in index order.
        for (int i = 0; i != Input.touchCount; i++)
        {
            Touch touch = Input.GetTouch(i);
            switch (touch.phase)
            {
                case TouchPhase.Began:
                    {
                        Ray ray = guiCamera.ScreenPointToRay(touch.position);
                        FindFocusControl(Physics.RaycastAll(ray), touch);
                        // Focus is chosen before sending, so the Began reaches the newly hit
                        // control; if nothing was hit, focus is null and nothing is sent.
                        SendMessageToFocusControl(touch);
                        break;
                    }
                case TouchPhase.Moved:
                    {
                        SendMessageToFocusControl(touch);
                        break;
                    }
                case TouchPhase.Ended:
                    {
                        // The Ended event is delivered before focus is cleared, so the control
                        // sees the release before OnLostFocus.
                        SendMessageToFocusControl(touch);
                        focus = null;
                        break;
                    }
            }
        }
    }
	
	private void SendMessageToFocusControl (Touch touch)
	{
		if (focus == null)
		{
			return;
		}
		// focusHit is the hit stored when focus was chosen on Began; it is not recomputed on Moved
		// or Ended.
		focus.OnTouchEvent(touch, focusHit);
	}
	
	private void SendMessageToFocusControl (iPhoneTouch touch)
	{
		if (focus == null)
		{
			return;
		}
		focus.OnTouchEvent(touch, focusHit);
	}
	
	private void FindFocusControl (RaycastHit[] hits, Touch touch)
	{
		focus = FindCollidedControl<Control>(hits, touch, out focusHit);
	}
	
	private void FindFocusControl (RaycastHit[] hits, iPhoneTouch touch)
	{
		focus = FindCollidedControl<Control>(hits, touch, out focusHit);
	}
	
	/// <summary>
	/// Casts its own ray from the touch position and drops the hit details, returning only the
	/// component.
	/// </summary>
	public static T FindCollidedControl<T> (Touch touch) where T : Component
	{
		Ray ray = guiCamera.ScreenPointToRay(touch.position);
		RaycastHit hit;
		return FindCollidedControl<T>(Physics.RaycastAll(ray), touch, out hit);
	}
	
	public static T FindCollidedControl<T> (iPhoneTouch touch) where T : Component
	{
		Ray ray = guiCamera.ScreenPointToRay(touch.position);
		RaycastHit hit;
		return FindCollidedControl<T>(Physics.RaycastAll(ray), touch, out hit);
	}
	
	/// <summary>
	/// Physics.RaycastAll returns hits in no guaranteed order, so the nearest is found by distance.
	/// Because the comparison is strict, the earlier of two equally distant hits wins. Example:
	/// hits at 5 (no T), 3 (T) and 2 (T) return the T at 2. An empty array returns null and a
	/// default hit.
	/// </summary>
	protected static T FindCollidedControl<T> (RaycastHit[] hits, Touch touch, out RaycastHit focusHit) where T : Component
	{
		focusHit = default(RaycastHit);
		T nearest = null;
		float nearestDistance = float.PositiveInfinity;
		for (int i = 0; i != hits.Length; i++)
		{
			RaycastHit hit = hits[i];
			T control = hit.collider.transform.GetComponent<T>();
			if (control != null && nearestDistance > hit.distance)
			{
				nearest = control;
				nearestDistance = hit.distance;
				focusHit = hit;
			}
		}
		return nearest;
	}
	
	protected static T FindCollidedControl<T> (RaycastHit[] hits, iPhoneTouch touch, out RaycastHit focusHit) where T : Component
	{
		focusHit = default(RaycastHit);
		T nearest = null;
		float nearestDistance = float.PositiveInfinity;
		for (int i = 0; i != hits.Length; i++)
		{
			RaycastHit hit = hits[i];
			T control = hit.collider.transform.GetComponent<T>();
			if (control != null && nearestDistance > hit.distance)
			{
				nearest = control;
				nearestDistance = hit.distance;
				focusHit = hit;
			}
		}
		return nearest;
	}
	
	/// <summary>
	/// Returns the first hit on ctrl in array order, which is not necessarily the nearest; if none
	/// is found, it returns false with a default hit.
	/// </summary>
	public static bool FindControlHit (Control ctrl, Touch touch, out RaycastHit hit)
	{
		Ray ray = guiCamera.ScreenPointToRay(touch.position);
		RaycastHit[] hits = Physics.RaycastAll(ray);
		for (int i = 0; i != hits.Length; i++)
		{
			Control control = (Control)hits[i].collider.transform.GetComponent(typeof(Control));
			if (control == ctrl)
			{
				hit = hits[i];
				return true;
			}
		}
		hit = default(RaycastHit);
		return false;
	}
	
	public static bool FindControlHit (Control ctrl, iPhoneTouch touch, out RaycastHit hit)
	{
		Ray ray = guiCamera.ScreenPointToRay(touch.position);
		RaycastHit[] hits = Physics.RaycastAll(ray);
		for (int i = 0; i != hits.Length; i++)
		{
			Control control = (Control)hits[i].collider.transform.GetComponent(typeof(Control));
			if (control == ctrl)
			{
				hit = hits[i];
				return true;
			}
		}
		hit = default(RaycastHit);
		return false;
	}
}
