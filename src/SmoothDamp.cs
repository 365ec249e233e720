using UnityEngine;

/// <summary>
/// Moves a value smoothly towards a target, keeping its speed between calls.
/// </summary>
public class SmoothDamp
{
	protected float smoothTime;
	protected float velocity;

	public SmoothDamp(float smoothTime)
	{
		this.smoothTime = smoothTime;
	}

	/// <summary>
	/// Runs on real time, so it moves while the game is slowed or paused.
	/// </summary>
	public float MoveIgnoringTimeScale(float current, float target)
	{
		return Mathf.SmoothDamp(current, target, ref velocity, smoothTime, Mathf.Infinity, Time.unscaledDeltaTime);
	}
}
