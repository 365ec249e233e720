/*
 * Before the base Start runs, tries the ControlDialog on the enclosing dialog's handler; if that
 * fails, the base search still targets the enclosing dialog.
 */
using UnityEngine;

public class UIButtonHiResParentEvent : UIButtonHiResDialogEvent
{
	public override void Start ()
	{
		if (scriptWithMethodToInvoke == null && Application.isPlaying)
		{
			ControlDialog dialog = FindDialog();
			if (dialog != null && dialog.handler != null)
			{
				scriptWithMethodToInvoke = dialog.handler.GetComponent<ControlDialog>();
			}
			
		}
		base.Start();
	}
}
