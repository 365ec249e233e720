/*
 * Base receiver for named control events; OnEvent does nothing unless a subclass overrides it.
 */
#region

using UnityEngine;

#endregion

public class ControlEventHandler : MonoBehaviour
{
	public virtual void OnEvent(string eventName, GameObject obj)
	{
	}
}
