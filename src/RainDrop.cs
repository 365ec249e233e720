/*
 * Init accepts a start position and a velocity, but its body is empty.
 */
using UnityEngine;

public class RainDrop : MonoBehaviour
{
	public void Init(Vector3 startPosition, Vector3 velosity)
	{
	}
}
