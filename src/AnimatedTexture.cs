using UnityEngine;

/// <summary>
/// Plays its frames, a texture each, on its material at framesPerSecond: once, or over and over
/// when loop is set. It starts by itself unless animationOnStart is cleared.
/// </summary>
public class AnimatedTexture : MonoBehaviour
{
	public Texture[] frames = new Texture[0];
	public float framesPerSecond = 25f;
	public bool loop;
	public bool animationOnStart = true;
	public bool ignoreTimeScale;

	protected float playTime;
	protected float lastRealTime;
	protected bool playing;

	public float length
	{
		get { return frames.Length / framesPerSecond; }
	}

	public bool Playing
	{
		get { return playing; }
	}

	void Start()
	{
		if (animationOnStart)
			Play();
	}

	public void Play()
	{
		playTime = 0f;
		lastRealTime = Time.realtimeSinceStartup;
		playing = true;
	}

	void Update()
	{
		if (!playing)
			return;
		// Paused time still runs for an animation that ignores the time scale.
		playTime += ignoreTimeScale ? Time.realtimeSinceStartup - lastRealTime : Time.deltaTime;
		lastRealTime = Time.realtimeSinceStartup;
		int frame = (int)(playTime * framesPerSecond);
		if (frame >= frames.Length)
		{
			if (!loop)
			{
				playing = false;
				return;
			}
			frame %= frames.Length;
		}
		renderer.material.mainTexture = frames[frame];
	}
}
