/*
 * A modal dialog that makes message boxes its children at a fixed local offset. On cancel it
 * raises the cancel event, if one is named, and then destroys itself.
 */
using UnityEngine;

public class ControlDialogModal : ControlDialog
{
	public virtual void PositionMessageBox(DialogMessageBox box){
		box.transform.parent = transform;
		var localPos = box.transform.localPosition;
		localPos.x += 22;
		localPos.y += 10;
		localPos.z = -40;
		box.transform.localPosition = localPos;
	}
	
	protected virtual void OnDialogCancel(){
		if(!string.IsNullOrEmpty(eventNameCancel)){
			RaiseEvent(this, eventNameCancel);
		}
		Destroy(gameObject);
	}
}
