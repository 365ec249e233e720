using UnityEngine;

public static class TransformExtension
{
	/// <summary>
	/// The children go at the end of the frame, as Destroy does.
	/// </summary>
	public static void DestroyAllChildren(this Transform transform)
	{
		foreach (Transform child in transform)
		{
			Object.Destroy(child.gameObject);
		}
	}
}
