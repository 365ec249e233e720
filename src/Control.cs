using System;
using UnityEngine;

//This is base class for all GUI Controls
public class Control : MonoBehaviour
{
	//This parameter holds the behavior delegate to raise the Control*Event
	public GameObject handler;
	//This parameter holds the message that is raised to corresponded MonoBehavior.SendMessage()
	public string eventName;
	//This parameter holds a user data that corresponded Delegate should use
	public string data;
	public virtual void Awake ()
	{
	}
	
	public virtual void Start()
	{
	}
	
	//Raise the Control*Event on handler to notify them about event
	protected void RaiseEvent()
	{
		RaiseEvent(this, eventName);
	}
	
	protected virtual void RaiseEvent(Control ctrl, string eventName)
	{
		// A null handler or an empty event name makes raising an event do nothing.
		if (handler != null && eventName != string.Empty)
			handler.SendMessage(eventName, ctrl);
	}
	
	public virtual void OnTouchEvent(Touch touch, RaycastHit hit)
	{
	}
	
	/// <summary>
	/// An overload for the legacy iPhoneTouch type, so subclasses handle both touch APIs.
	/// </summary>
	public virtual void OnTouchEvent (iPhoneTouch touch, RaycastHit hit)
	{
	}

	public virtual void OnLostFocus()
	{

    }

	public virtual void OnGotFocus()
	{

    }
}
