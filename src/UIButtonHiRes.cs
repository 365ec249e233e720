using UnityEngine;

/// <summary>
/// Borrows the scene's "Click" audio source when no click sound is set, and can start disabled.
/// </summary>
public class UIButtonHiRes : UIButton
{
	public bool disableOnStart;

	protected override void Awake ()
	{
		base.Awake();
		if (!soundOnClick && Application.isPlaying)
		{
			GameObject clickObject = GameObject.Find("Click");
			if (clickObject && clickObject.audio)
				soundOnClick = clickObject.audio;
		}
		if (Application.isPlaying && disableOnStart)
		{
			controlIsEnabled = false;
		}
	}
}
