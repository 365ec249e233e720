using UnityEngine;

public static class MonoBeahaviourExtension
{
	/// <summary>
	/// Clones the prefab's object and returns the clone's component of the prefab's type.
	/// </summary>
	public static T Instantiate<T>(this T prefab) where T : Component
	{
		return (T)Object.Instantiate(prefab);
	}
}
