/*
 * Shows a hint dialog loaded from a prefab and grows its tiled background to fit the text. Three
 * of the static creators go through PrepareBlocker: it shows the OK button only when skipping by
 * click is allowed and turns on the click blocker after skipDelay. The postAction overload instead
 * shows OK, keeps the blocker off and runs the given action when OK is pressed.
 */
using System;
using UnityEngine;

public class ControlDialogHint : ControlDialog 
{
	const float skipDelay = 1.0f;
	
	public GameObject messageBackgroundNormal;
	
	public SpriteLabel hint;
	public GameObject blocker;
	public GameObject btnOk;
	
	bool skipByClick = false;
	
	private System.Action postAction = () => {};
	
	public void SetText(string text) 
	{ 				
		if(string.IsNullOrEmpty(text)) {
			hint.Text = string.Empty;
			return;	
		}
		
		hint.Text = text;
		
		AdjustBackgourndToText();
	}
	
	void AdjustBackgourndToText()
	{
		if(messageBackgroundNormal != null) {
			var sprite = messageBackgroundNormal.GetComponent<SpriteTiledCenter>();
			if(sprite != null) {
				Vector3 dim = hint.spriteText.BottomRight - hint.spriteText.TopLeft;	
				// Only grows, never shrinks, comparing the inner height (height minus both
				// borders) with the text height. E.g. height 100 with borders 10 and 10 leaves 80;
				// text 120 high gives a new height of 120 + 2 * 20 = 160.
				if(sprite.height - (sprite.bottomBorder + sprite.topBorder) < Mathf.Abs((int)dim.y))
				{					
					sprite.height = Mathf.Abs((int)dim.y) + 2 * (sprite.bottomBorder + sprite.topBorder);
					sprite.Refresh();
				}
			}
		}
	}
	
#region Creation
	public static ControlDialogHint ShowMessage(GameObject handler, string text, bool _skipByClick = true) 
	{
		var prefab = (GameObject)Resources.Load("Gui/Dialogs/DialogHint");
		ControlDialogHint dialog = (ControlDialogHint)prefab.GetComponent<ControlDialogHint>().CreateInstance(handler);
		
		dialog.PrepareBlocker(_skipByClick);		
		dialog.SetText(Locale.T(text));
		return dialog;
	}

	public static ControlDialogHint ShowMessageFromMaster(GameObject handler, string text, float textSize, bool _skipByClick = true) 
	{
		var prefab = (GameObject)Resources.Load("Gui/Dialogs/DialogHintFromMaster");
		ControlDialogHint dialog = (ControlDialogHint)prefab.GetComponent<ControlDialogHint>().CreateInstance(handler);
		
		dialog.PrepareBlocker(_skipByClick);		
		// Unlike the other creators, the text is used as given rather than passed through
		// Locale.T, and the label's character size is overridden after the text is set.
		dialog.SetText(text);
		dialog.hint.gameObject.GetComponent<SpriteText>().characterSize = textSize;
		return dialog;
	}
	
	public static ControlDialogHint ShowMessageWithArgs(GameObject handler, string text, bool _skipByClick = true, params object[] args) {
		var prefab = (GameObject)Resources.Load("Gui/Dialogs/DialogHint");
		ControlDialogHint dialog = (ControlDialogHint)prefab.GetComponent<ControlDialogHint>().CreateInstance(handler);
		
		dialog.PrepareBlocker(_skipByClick);		
		dialog.SetText(Locale.T(text, args));
		return dialog;
	}
	
	public static ControlDialogHint ShowMessage(GameObject handler, string text, System.Action postAction)
	{										
		var prefab = (GameObject)Resources.Load("Gui/Dialogs/DialogHint");
		ControlDialogHint dialog = (ControlDialogHint)prefab.GetComponent<ControlDialogHint>().CreateInstance(handler);
		
		dialog.btnOk.SetActiveRecursively(true);
		dialog.blocker.SetActiveRecursively(false);
		dialog.SetAction(postAction);
		dialog.SetText(Locale.T(text));
		return dialog;
	}
#endregion
			
	public void PrepareBlocker(bool skip)
	{
		skipByClick = skip;
		
		btnOk.gameObject.SetActiveRecursively(skip);
		blocker.SetActiveRecursively(false);
		// The blocker stays off for the first skipDelay seconds; ActivateBlocker then turns it on
		// only if skipByClick is true.
		Invoke("ActivateBlocker", skipDelay);
	}
		
	void SetAction(System.Action postAction) {
		this.postAction = postAction;
	}
	
	void ActivateBlocker()
	{
		// Guards against the blocker having been destroyed by OnDialogOk before the delayed call
		// runs.
		if(blocker != null) {
			blocker.SetActiveRecursively(skipByClick);
		}
	}
	
	/// <summary>
	/// Raises the event and runs postAction, which is a no-op unless set through the postAction
	/// overload, then destroys the blocker.
	/// </summary>
	public void OnDialogOk()
	{
		RaiseEvent();
		
		this.postAction();
		
		DestroyImmediate(blocker);
	}	
}
