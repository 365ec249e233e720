using UnityEngine;

/// <summary>
/// Moves its object through the points under pathRootPos in their order, time seconds from point
/// to point; with loop set it goes on from the last point back to the first, over and over.
/// </summary>
public class MovingOnPathTween : MonoBehaviour
{
	public Transform pathRootPos;
	public float time = 1f;
	public iTween.EaseType easeType = iTween.EaseType.linear;
	public bool loop;

	protected int point;

	public void MoveOnPath()
	{
		point = 0;
		transform.position = pathRootPos.GetChild(0).position;
		MoveToNextPoint();
	}

	void MoveToNextPoint()
	{
		point++;
		if (point == pathRootPos.childCount)
		{
			if (!loop)
				return;
			point = 0;
		}
		iTween.MoveTo(gameObject, iTween.Hash("position", pathRootPos.GetChild(point).position, "time", time, "easetype", easeType, "oncomplete", "MoveToNextPoint"));
	}
}
