/*
 * Base for screen-adaptation components: Start calls LoadScreenSizeSettings, which subclasses
 * override. GetAspect gives the fixed 960 by 640 design aspect of 1.5, while GetRealAspect
 * measures the current screen.
 */
using UnityEngine;

public class PlatformDependency : MonoBehaviour
{
	public virtual void Start()
	{
		LoadScreenSizeSettings();
	}

	protected Vector2 GetScreenSize()
	{
		return new Vector2(960f, 640f);
	}

	public float GetAspect()
	{
		Vector2 screenSize = GetScreenSize();
		return screenSize.x / screenSize.y;
	}

	public float GetRealAspect()
	{
		return (float)Screen.width / (float)Screen.height;
	}

	public virtual void UpdateScreenSize()
	{
	}

	public virtual void LoadScreenSizeSettings()
	{
	}
}
