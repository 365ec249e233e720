/*
 * Draws, as a gizmo, a blue rectangle centred on the origin that shows the view frame at the
 * design aspect. It uses the main camera's orthographic size as half the height and restores the
 * previous gizmo colour afterwards.
 */
using UnityEngine;

public class PDFrame : PlatformDependency
{
	private void OnDrawGizmos()
	{
		Vector2 half = new Vector2(Camera.mainCamera.orthographicSize * GetAspect(), Camera.mainCamera.orthographicSize);
		Color previousColor = Gizmos.color;
		Gizmos.color = Color.blue;
		Gizmos.DrawLine(new Vector3(-half.x, -half.y, 0f), new Vector3(-half.x, half.y, 0f));
		Gizmos.DrawLine(new Vector3(-half.x, -half.y, 0f), new Vector3(half.x, -half.y, 0f));
		Gizmos.DrawLine(new Vector3(half.x, half.y, 0f), new Vector3(-half.x, half.y, 0f));
		Gizmos.DrawLine(new Vector3(half.x, half.y, 0f), new Vector3(half.x, -half.y, 0f));
		Gizmos.color = previousColor;
	}
}
