/*
 * When no handler is set, takes the handler of the nearest ancestor dialog, then raises the event
 * through the dialog-event button.
 */
using UnityEngine;

public class ControlButtonParentEvent : ControlButtonDialogEvent
{
	protected override void RaiseEvent (Control ctrl, string eventName)
	{
		if (handler == null)
		{
			handler = FindDialog().handler;
		}
		base.RaiseEvent(ctrl, eventName);
	}
}
