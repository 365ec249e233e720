/*
 * A check box that pauses the game by setting Time.timeScale to 0 when checked, and restores the
 * saved scale when unchecked or disabled. The pause flag and the saved scale are static, so every
 * instance shares them.
 */
using UnityEngine;

public class ControlCheckBoxPause : ControlCheckBox
{
	protected static bool paused = false;
	protected static float returnSpeed = 1;
	
	public static bool IsPaused()
	{
		return paused;
	}
	
	protected override void RaiseEvent (Control ctrl, string eventName)
	{
		base.RaiseEvent(ctrl, eventName);
		if (controlChecked)
			Pause();
		else
			UnPause();
	}
	
	public static void Pause()
	{
		// A second Pause keeps the scale saved by the first one instead of saving 0.
		if (paused)
			return;
		returnSpeed = Time.timeScale;
		Time.timeScale = 0;
		paused = true;
	}
	
	public static void UnPause()
	{
		if (paused)
		{
			Time.timeScale = returnSpeed;
			paused = false;
		}
	}
	
	new protected void OnDisable ()
	{
		base.OnDisable();
		UnPause ();
	}
}
