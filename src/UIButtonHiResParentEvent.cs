using UnityEngine;

public class UIButtonHiResParentEvent : UIButtonHiResDialogEvent
{
	public override void Start ()
	{
		// Runs before base.Start so the handler's dialog takes priority over the nearest dialog.
		if (scriptWithMethodToInvoke == null && Application.isPlaying)
		{
			ControlDialog cd = FindDialog();
			if (cd != null && cd.handler != null)
			{
				scriptWithMethodToInvoke = cd.handler.GetComponent<ControlDialog>();
			}
			
		}
		base.Start();
	}
}
