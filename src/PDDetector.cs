/*
 * At start, sends the message named by eventName to the parent when either screen dimension is
 * under 200 pixels.
 */
using UnityEngine;

public class PDDetector : PlatformDependency
{
	public string eventName;

	private void Start()
	{
		Debug.Log("[PDDetector] " + Screen.width + " : " + Screen.height);
		if (Screen.width < 200 || Screen.height < 200)
		{
			Debug.Log("[PDDetector] invalid resolution");
			transform.parent.SendMessage(eventName);
		}
	}
}
