/*
 * A button that, when no handler is set, sends its event to the nearest ancestor carrying a
 * ControlDialog, found by walking up from the button's parent.
 */
using UnityEngine;

public class ControlButtonDialogEvent : ControlButton
{
	protected override void RaiseEvent (Control ctrl, string eventName)
	{
		if (handler == null)
			handler = FindDialog().gameObject;
		
		base.RaiseEvent(ctrl, eventName);
	}
	
	protected ControlDialog FindDialog()
	{
		Transform Node = transform.parent;
		while(Node != null)
		{
			ControlDialog dlg = (ControlDialog)Node.GetComponent(typeof(ControlDialog));
			if (dlg != null)
				return dlg;
			Node = Node.parent;
		}
		return null;
	}
}
