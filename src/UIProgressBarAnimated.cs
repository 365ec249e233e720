/*
 * Each frame, eases Value toward a target clamped to 0..1, ignoring time scale.
 */
using UnityEngine;

public class UIProgressBarAnimated : UIProgressBar
{
	protected float animatedValue;
	protected SmoothDamp damp = new SmoothDamp(0.1f);

	public float AnimatedValue
	{
		set{animatedValue = Mathf.Clamp01(value);}
	}

	public void Update ()
	{
		Value = damp.MoveIgnoringTimeScale(Value, animatedValue);
	}
}
