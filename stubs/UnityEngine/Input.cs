// Stand-in for the Unity engine's Input: no device, so no touches and no keys.
using System;

namespace UnityEngine
{
	public static class Input
	{
		public static Touch[] touches { get { return new Touch[0]; } }
		public static int touchCount { get { return 0; } }

		public static Touch GetTouch(int index)
		{
			throw new ArgumentException("Index out of bounds.");
		}

		public static bool GetKey(KeyCode key)
		{
			return false;
		}

		public static bool GetKeyDown(string name)
		{
			return false;
		}
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}

	public struct iPhoneTouch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 positionDelta { get; set; }
		public float timeDelta { get; set; }
		public iPhoneTouchPhase phase { get; set; }
	}

	public enum iPhoneTouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}

	/// <summary>
	/// Only None and Escape are defined here, with Unity's values; Unity's KeyCode lists every key.
	/// </summary>
	public enum KeyCode
	{
		None = 0,
		Escape = 27
	}
}
