using UnityEngine;

/// <summary>
/// Moves a point smoothly towards a target on game time, keeping its speed between calls.
/// </summary>
public class SmoothDampVector3
{
	protected float smoothTime;
	protected Vector3 velocity;

	public SmoothDampVector3(float smoothTime)
	{
		this.smoothTime = smoothTime;
	}

	public Vector3 Move(Vector3 current, Vector3 target)
	{
		return Vector3.SmoothDamp(current, target, ref velocity, smoothTime);
	}
}
