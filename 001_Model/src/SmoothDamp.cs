using UnityEngine;

/// <summary>
/// Moves a value smoothly towards a target, keeping its speed between calls.
/// </summary>
public class SmoothDamp
{
	protected float smoothTime;
	protected float velocity;
	protected float lastTime = -1f;

	public SmoothDamp(float smoothTime)
	{
		this.smoothTime = smoothTime;
	}

	/// <summary>
	/// Runs on real time, so it moves while the game is slowed or paused.
	/// </summary>
	public float MoveIgnoringTimeScale(float current, float target)
	{
		return Mathf.SmoothDamp(current, target, ref velocity, smoothTime, Mathf.Infinity, RealDeltaTime(ref lastTime));
	}

	/// <summary>
	/// Real time since the previous call, no more than the engine's longest frame; the first
	/// call gets 0.
	/// </summary>
	public static float RealDeltaTime(ref float lastTime)
	{
		float now = Time.realtimeSinceStartup;
		float deltaTime = lastTime < 0f ? 0f : Mathf.Min(now - lastTime, Time.maximumDeltaTime);
		lastTime = now;
		return deltaTime;
	}
}
