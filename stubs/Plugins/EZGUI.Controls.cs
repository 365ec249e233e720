// Stands in for EZ GUI (AnBSoft): controls, their input events and states.
using UnityEngine;

public interface IUIObject
{
	GameObject gameObject { get; }
}

public interface IUIListObject : IUIObject
{
}

public interface IKeyFocusable
{
	string Content { get; }
}

public struct POINTER_INFO
{
	public enum INPUT_EVENT
	{
		NO_CHANGE,
		PRESS,
		RELEASE,
		TAP,
		RELEASE_OFF
	}

	public INPUT_EVENT evt;
	public IUIObject targetObj;
	public Vector3 origPos;
}

public delegate void EZInputDelegate(ref POINTER_INFO ptr);

public delegate void EZValueChangedDelegate(IUIObject obj);

public class ControlBase : MonoBehaviour, IUIObject
{
	public MonoBehaviour scriptWithMethodToInvoke;
}

public class UIButton3D : ControlBase
{
}

public class UIListItemContainer : ControlBase, IUIListObject
{
}

public class AutoSpriteControlBase : AutoSpriteBase, IUIObject
{
	public SpriteText spriteText;
	protected string text = "";
	protected bool m_controlIsEnabled = true;
	protected EZInputDelegate inputDelegate;
	protected EZValueChangedDelegate changeDelegate;

	public virtual bool controlIsEnabled
	{
		get { return m_controlIsEnabled; }
		set { m_controlIsEnabled = value; }
	}

	public virtual string Text
	{
		get { return text; }
		set
		{
			text = value;
			if (spriteText == null)
			{
				GameObject go = new GameObject("control_text");
				go.transform.parent = transform;
				go.transform.localPosition = Vector3.zero;
				spriteText = go.AddComponent<SpriteText>();
			}
			spriteText.Text = value;
		}
	}

	public void AddInputDelegate(EZInputDelegate del)
	{
		inputDelegate += del;
	}

	public void RemoveInputDelegate(EZInputDelegate del)
	{
		inputDelegate -= del;
	}

	public void SetValueChangedDelegate(EZValueChangedDelegate del)
	{
		changeDelegate = del;
	}

	public void OnInput(POINTER_INFO ptr)
	{
		OnInput(ref ptr);
	}

	public virtual void OnInput(ref POINTER_INFO ptr)
	{
		if (inputDelegate != null)
		{
			inputDelegate(ref ptr);
		}
	}
}

public class UIButton : AutoSpriteControlBase
{
	public enum CONTROL_STATE
	{
		NORMAL,
		OVER,
		ACTIVE,
		DISABLED,
		SELECTED
	}

	public MonoBehaviour scriptWithMethodToInvoke;
	public string methodToInvoke = "";
	public float delay;
	public AudioSource soundOnClick;
	protected CONTROL_STATE m_ctrlState;

	public UIButton()
	{
		animations = new UVAnimation[] { new UVAnimation(), new UVAnimation(), new UVAnimation(), new UVAnimation(), new UVAnimation() };
	}

	public CONTROL_STATE controlState
	{
		get { return m_ctrlState; }
	}

	/// <summary>
	/// A button is enabled exactly when its state is not DISABLED.
	/// </summary>
	public override bool controlIsEnabled
	{
		get { return m_ctrlState != CONTROL_STATE.DISABLED; }
		set { SetControlState(value ? CONTROL_STATE.NORMAL : CONTROL_STATE.DISABLED); }
	}

	public virtual void SetControlState(CONTROL_STATE s)
	{
		m_ctrlState = s;
		SetState((int)s);
	}

	public virtual float GetSoundBoost()
	{
		return 1f;
	}

	/// <summary>
	/// A TAP on an enabled button plays the click sound and calls methodToInvoke on
	/// scriptWithMethodToInvoke after delay seconds.
	/// </summary>
	public override void OnInput(ref POINTER_INFO ptr)
	{
		if (!controlIsEnabled)
		{
			base.OnInput(ref ptr);
			return;
		}
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS)
		{
			SetControlState(CONTROL_STATE.ACTIVE);
		}
		else if (ptr.evt != POINTER_INFO.INPUT_EVENT.NO_CHANGE)
		{
			SetControlState(CONTROL_STATE.NORMAL);
		}
		base.OnInput(ref ptr);
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
			if (soundOnClick != null)
			{
				soundOnClick.volume = GetSoundBoost();
				soundOnClick.Play();
			}
			// methodToInvoke always runs on a TAP here, while EZ GUI's UIButton fires it on the
			// event chosen by its whenToInvoke setting.
			if (scriptWithMethodToInvoke != null)
			{
				scriptWithMethodToInvoke.Invoke(methodToInvoke, delay);
			}
			if (changeDelegate != null)
			{
				changeDelegate(this);
			}
		}
	}
}

public class UIActionBtn : UIButton
{
}

public class UIListItem : UIButton, IUIListObject
{
}

public class UIStateToggleBtn : AutoSpriteControlBase
{
	protected string stateName = "";

	public string StateName
	{
		get { return stateName; }
	}

	/// <summary>
	/// Only stores the name: nothing looks it up among the button's states or changes its look, and
	/// a tap never steps to the next state, unlike EZ GUI's toggle button.
	/// </summary>
	public void SetToggleState(string stateName)
	{
		this.stateName = stateName;
	}
}

public class UIProgressBar : AutoSpriteControlBase
{
	protected float m_value;

	public float Value
	{
		get { return m_value; }
		set { m_value = Mathf.Clamp01(value); }
	}
}

public class UISlider : AutoSpriteControlBase
{
	protected float m_value;

	public float Value
	{
		get { return m_value; }
		set { m_value = Mathf.Clamp01(value); }
	}
}

public class UITextField : AutoSpriteControlBase, IKeyFocusable
{
	public int maxLength;

	public override string Text
	{
		get { return base.Text; }
		set { base.Text = (maxLength > 0 && value.Length > maxLength) ? value.Substring(0, maxLength) : value; }
	}

	public string Content
	{
		get { return text; }
	}
}
