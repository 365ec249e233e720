using UnityEngine;

/// <summary>
/// SmoothDamp for angles in degrees: turns the short way round.
/// </summary>
public class SmoothDampAngle
{
	protected float smoothTime;
	protected float velocity;

	public SmoothDampAngle(float smoothTime)
	{
		this.smoothTime = smoothTime;
	}

	public float MoveIgnoringTimeScale(float current, float target)
	{
		float delta = Mathf.Repeat(target - current + 180f, 360f) - 180f;
		return Mathf.SmoothDamp(current, current + delta, ref velocity, smoothTime, Mathf.Infinity, Time.unscaledDeltaTime);
	}
}
