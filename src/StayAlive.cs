using UnityEngine;

/// <summary>
/// Keeps its object when a level loads.
/// </summary>
public class StayAlive : MonoBehaviour
{
	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}
}
