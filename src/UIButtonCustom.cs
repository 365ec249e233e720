/*
 * An EZ GUI button that can borrow the scene's "Click" audio source and start in a chosen control
 * state. It can target its enclosing ControlDialog, or the dialog above that one, as the click
 * receiver. It shrinks while ACTIVE if that state has no image, and registers itself with
 * KeyboardInput as a back button while enabled.
 */
using UnityEngine;

[AddComponentMenu("EZ GUI/Controls/Button")]
public class UIButtonCustom : UIButton
{
	public enum INVOKE_DIALOG
	{
		DEFAULT,
		PARENT,
		PARENT_OF_PARENT
	}

	public UIButton.CONTROL_STATE defaultControlState;
	public INVOKE_DIALOG invokeDialog;
	public string data;
	public bool defaultClickSound;
	public bool backButton;
	public bool updateMaterialColor;
	private bool scaled = false;
	public float scale = 0.9f;	
	
	public override void Start ()
	{
		base.Start();
		// The source is found by the object name "Click" and its volume is forced to 1.
		if (defaultClickSound && !soundOnClick && Application.isPlaying)
		{
			GameObject clickObject = GameObject.Find("Click");
			AudioSource audioSrc = clickObject ? clickObject.GetComponent<AudioSource>() : null;
			if (audioSrc) audioSrc.volume = 1;
			
			if (clickObject && clickObject.audio)
				soundOnClick = clickObject.audio;
		}
		SetControlState(defaultControlState);
		// Fills the click target only when none is assigned.
		if (scriptWithMethodToInvoke == null && Application.isPlaying && invokeDialog != INVOKE_DIALOG.DEFAULT)
		{
			// The search starts at the button's own transform, so a ControlDialog on the button
			// itself counts.
			ControlDialog dialog = FindDialog(transform);
			if (invokeDialog == INVOKE_DIALOG.PARENT)
			{
				scriptWithMethodToInvoke = dialog;
			}
			else if (invokeDialog == INVOKE_DIALOG.PARENT_OF_PARENT)
			{
				// A ControlDialog must enclose the button here, because the search restarts from
				// the parent of the found dialog's transform.
				scriptWithMethodToInvoke = FindDialog(dialog.transform.parent);
			}
		}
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
	public override void SetControlState(CONTROL_STATE s)
	{
		// The early return keeps the scale from being applied twice for the same state.
		if (m_ctrlState == s)
		{
			return;
		}
		// Any earlier shrink is undone first. Example with scale 0.9: ACTIVE with an empty frame
		// takes localScale from 1 to 0.9, and the next state change restores it to 1.
		if (scaled)
		{
			scaled = false;
			transform.localScale /= scale;
		}
		if (s == CONTROL_STATE.ACTIVE && isEmptyFrame(s))
		{
			m_ctrlState = s;
			SetState(0);
			if (!scaled)
			{
				scaled = true;
				transform.localScale *= scale;
			}
		}
		else if (s == CONTROL_STATE.DISABLED && isEmptyFrame(s))
		{
			m_ctrlState = s;
			SetState(0);
		}
		else
		{
			base.SetControlState(s);
		}
	}
	
	/// <summary>
	/// A state counts as empty when it has no frames, or when its first frame has zero UV height.
	/// </summary>
	private bool isEmptyFrame(CONTROL_STATE s)
	{
		if (animations[(int)s].GetFrameCount() == 0)
		{
			return true;
		}
		if (animations[(int)s].GetFrameCount() > 0)
		{
			SPRITE_FRAME frame = animations[(int)s].GetFrame(0);
			return (frame.uvs.height == 0);
		}
		return false;
	}
	
	public override float GetSoundBoost ()
	{
		return Music.volume;
	}
	
	private void PushBackButton()
	{
		if (backButton)
		{
			KeyboardInput.Instance.PushIfNotExist(this);
		}
	}
	
	private void PopBackButton()
	{
		if (backButton)
		{
			KeyboardInput.Instance.Pop(this);
		}
	}
	
	/// <summary>
	/// Pushes on every enable and pops on every disable, so the back stack follows enable order;
	/// KeyboardInput.Instance must already be set.
	/// </summary>
	public void OnEnable()
	{
		base.OnEnable();
		if (Application.isPlaying)
		{
			if (backButton)
			{
				KeyboardInput.Instance.Push(this);
			} 
		}
	}
	
	protected void OnDisable ()
	{
		base.OnDisable();
		if (Application.isPlaying && backButton)
            KeyboardInput.Instance.Pop(this);
	}
}
