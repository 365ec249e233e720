using UnityEngine;

/// <summary>
/// Lets a point coast on its velocity and slows it by friction: friction1 takes that share of the
/// speed away each second, friction2 that much speed a second. Runs on real time.
/// </summary>
public class SmoothFrictionVector3
{
	public Vector3 velocity { get; set; }

	protected float friction1;
	protected float friction2;

	public SmoothFrictionVector3(float friction1, float friction2)
	{
		this.friction1 = friction1;
		this.friction2 = friction2;
	}

	public Vector3 Move(Vector3 current)
	{
		float deltaTime = Time.unscaledDeltaTime;
		current += velocity * deltaTime;
		float speed = velocity.magnitude;
		float slowed = Mathf.Max(0f, speed - speed * friction1 * deltaTime - friction2 * deltaTime);
		velocity = speed > 0f ? velocity * (slowed / speed) : Vector3.zero;
		return current;
	}
}
