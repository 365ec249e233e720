/*
 * Keeps at most one child dialog open. Each dialog loaded through LoadSingleDialogLevel closes the
 * previous one only when it arrives, then is stored and passed to the callback.
 */
using UnityEngine;

public class ControlDialogSingleDialogController : ControlDialog
{
	protected ControlDialog dialog;
	
	protected void CloseCurrentDialog(){
		if(dialog != null){
			dialog.CloseDialog();
			dialog = null;
		}
	}
	
	protected void LoadSingleDialogLevel(string level, System.Action<ControlDialog> onDialogLoaded){
		LoadDialogLevel(level, (d)=>{
			CloseCurrentDialog();
			dialog = d;
			onDialogLoaded(d);
		}, true);
	}
	
	protected void LoadSingleDialogLevel(string level){
		LoadSingleDialogLevel(level, (d)=>{});
	}
}
