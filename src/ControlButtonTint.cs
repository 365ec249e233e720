/*
 * A button that tints tintableImage after every state change: colorPressed or colorNormal while
 * enabled, and colorDisabled otherwise. With no handler set, it sends its events to the nearest
 * ancestor ControlDialog.
 */
using UnityEngine;

public class ControlButtonTint : ControlButton
{
	new public Color colorNormal = new Color(1, 1, 1, 1);
	/// <summary>
	/// The defaults halve the RGB for pressed, and for disabled they also halve alpha, so a
	/// disabled button looks both darker and faded.
	/// </summary>
	new public Color colorPressed = new Color(0.5f, 0.5f, 0.5f, 1);
	new public Color colorDisabled = new Color(0.5f, 0.5f, 0.5f, 0.5f);
	new public GameObject tintableImage;

	protected override void OnStateChanged ()
	{
		base.OnStateChanged();
		if (controlEnabled)
		{
			if (isPressed)
				UpdateColor(colorPressed);
			else
				UpdateColor(colorNormal);
		}
		else
			UpdateColor(colorDisabled);
	}
	
	protected void UpdateColor(Color c)
	{
		// Does nothing when no tintableImage is assigned.
		if (tintableImage != null)
			Utils.SetMaterialColor(tintableImage, c, true);
	}
	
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
