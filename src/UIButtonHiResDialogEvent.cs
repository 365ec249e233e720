using UnityEngine;

/// <summary>
/// When no click target is set at Start, targets the nearest ControlDialog found by walking up from
/// the parent; the button's own object is skipped.
/// </summary>
public class UIButtonHiResDialogEvent : UIButtonHiRes
{
	public override void Start ()
	{
		base.Start();
		if (scriptWithMethodToInvoke == null && Application.isPlaying)
		{
			scriptWithMethodToInvoke = FindDialog();
		}
	}
	protected ControlDialog FindDialog()
	{
		return FindDialog(transform.parent);
	}
	protected ControlDialog FindDialog(Transform p)
	{
		while (p != null)
		{
			ControlDialog dialog = (ControlDialog)p.GetComponent(typeof(ControlDialog));
			if (dialog != null)
			{
				return dialog;
			}
			p = p.parent;
		}
		return null;
	}
}
