using UnityEngine;

/// <summary>
/// SmoothDamp for angles in degrees: turns the short way round.
/// </summary>
public class SmoothDampAngle
{
	protected float smoothTime;
	protected float velocity;
	protected float lastTime = -1f;

	public SmoothDampAngle(float smoothTime)
	{
		this.smoothTime = smoothTime;
	}

	public float MoveIgnoringTimeScale(float current, float target)
	{
		return Mathf.SmoothDampAngle(current, target, ref velocity, smoothTime, Mathf.Infinity, SmoothDamp.RealDeltaTime(ref lastTime));
	}
}
