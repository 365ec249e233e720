/*
 * ResetTouch is a static hook whose body does nothing.
 */
using UnityEngine;

public class iTouch : MonoBehaviour
{
	public static void ResetTouch ()
	{
	}
}
