using System;
using UnityEngine;

/// <summary>
/// Fade of the whole screen out and back in (alpha 1 is fully covered), run on real time,
/// used around screen changes. Input is blocked while the screen is not clear. Made on first use
/// and kept across levels.
/// </summary>
public class CameraFade : MonoBehaviour
{
	const float fadeTime = 0.5f;

	static CameraFade instance;

	public event Action OnUnblocked;

	protected float alpha;
	protected float targetAlpha;
	protected float speed;
	protected Action onDone;

	public static CameraFade Instance
	{
		get {
			if (instance == null)
			{
				GameObject go = new GameObject("CameraFade");
				DontDestroyOnLoad(go);
				instance = go.AddComponent<CameraFade>();
			}
			return instance;
		}
	}

	/// <summary>
	/// Fades out, calls onFadedOut while the screen is black, then fades in.
	/// </summary>
	public void FadeOutIn(Action onFadedOut)
	{
		FadeOutTime(fadeTime, () => {
			onFadedOut();
			// A fade that onFadedOut began (a nested FadeOutIn) goes on and fades in itself.
			if (onDone == null)
				FadeInTime(fadeTime, null);
		});
	}

	public void FadeOutTime(float time, Action onDone)
	{
		Fade(1f, time, onDone);
	}

	public void FadeInTime(float time, Action onDone)
	{
		Fade(0f, time, onDone);
	}

	public bool IsInputBlocked()
	{
		return alpha > 0f || targetAlpha > 0f;
	}

	/// <summary>
	/// A new fade takes the place of one under way; its onDone runs after the earlier one's when the new one ends.
	/// </summary>
	protected void Fade(float target, float time, Action onDone)
	{
		targetAlpha = target;
		speed = time > 0f ? 1f / time : float.MaxValue;
		this.onDone += onDone;
	}

	void Update()
	{
		if (alpha == targetAlpha && onDone == null)
		{
			return;
		}
		float step = speed * Time.unscaledDeltaTime;
		alpha = targetAlpha > alpha ? Mathf.Min(alpha + step, targetAlpha) : Mathf.Max(alpha - step, targetAlpha);
		if (alpha != targetAlpha)
		{
			return;
		}
		Action done = onDone;
		onDone = null;
		if (done != null)
		{
			done();
		}
		if (!IsInputBlocked() && OnUnblocked != null)
		{
			OnUnblocked();
		}
	}
}
