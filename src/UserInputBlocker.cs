using UnityEngine;

/// <summary>
/// Switch that says the player's touches are to be ignored. Made on first use and kept across
/// levels.
/// </summary>
public class UserInputBlocker : MonoBehaviour
{
	static UserInputBlocker instance;

	public bool blocked;

	public static UserInputBlocker Instance
	{
		get {
			if (instance == null)
			{
				GameObject blockerObject = new GameObject("UserInputBlocker");
				DontDestroyOnLoad(blockerObject);
				instance = blockerObject.AddComponent<UserInputBlocker>();
			}
			return instance;
		}
	}
}
