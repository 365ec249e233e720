// Stand-in for the Unity engine's Component and Behaviour: the shortcuts to the object's parts and messages by name.
using System;
using System.Linq;

namespace UnityEngine
{
	public class Component : Object
	{
		[NonSerialized] internal GameObject gameObject_;

		public GameObject gameObject
		{
			get { return gameObject_; }
			internal set { gameObject_ = value; }
		}

		public Transform transform { get { return gameObject_.transform; } }
		public Renderer renderer { get { return gameObject_.renderer; } }
		public AudioSource audio { get { return gameObject_.audio; } }
		public Animation animation { get { return gameObject_.animation; } }
		public Collider collider { get { return gameObject_.collider; } }

		public bool active
		{
			get { return gameObject_.active; }
			set { gameObject_.active = value; }
		}

		// The code looks up the parents or children by type through a component (its knight, its dialog, a button's drag copy): a placeholder
		// found so gives only what it carries.
		public Component GetComponent(Type type) { return gameObject_.GetComponents(type).FirstOrDefault(); }
		/// <summary>
		/// On a placeholder a missing component is added and returned, where Unity gives null; the
		/// Type overload above adds nothing.
		/// </summary>
		public T GetComponent<T>() { return gameObject_.GetComponent<T>(); }
		public Component[] GetComponents(Type type) { return gameObject_.GetComponents(type); }
		public Component GetComponentInChildren(Type t) { return gameObject_.GetComponentsInChildren(t).FirstOrDefault(); }
		/// <summary>
		/// On a placeholder, with nothing found in the children, this can add the component to the
		/// object itself, where Unity gives null.
		/// </summary>
		public T GetComponentInChildren<T>() { return gameObject_.GetComponentInChildren<T>(); }
		public Component[] GetComponentsInChildren(Type t, bool includeInactive = false) { return gameObject_.GetComponentsInChildren(t, includeInactive); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return gameObject_.GetComponentsInChildren<T>(includeInactive); }

		public void SendMessage(string methodName) { gameObject_.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { gameObject_.SendMessage(methodName, value); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { gameObject_.SendMessage(methodName, value, options); }
		public void BroadcastMessage(string methodName) { gameObject_.BroadcastMessage(methodName); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { gameObject_.BroadcastMessage(methodName, options); }

		internal override void DestroyNow()
		{
			if (this is Transform)
			{
				Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
				return;
			}
			if (this is MonoBehaviour mb)
			{
				if (gameObject_.activeInHierarchy)
					mb.Deactivated();
				mb.Destroyed();
			}
			destroyed = true;
			gameObject_.components.Remove(this);
		}
	}

	public class Behaviour : Component
	{
		[NonSerialized] internal bool enabled_ = true;

		public bool enabled
		{
			get { return enabled_; }
			set
			{
				if (enabled_ == value)
					return;
				enabled_ = value;
				if (this is MonoBehaviour mb && gameObject_ != null && gameObject_.activeInHierarchy && mb.awoken)
				{
					if (value)
						Engine.Call(mb, "OnEnable", null);
					else
						Engine.Call(mb, "OnDisable", null);
				}
			}
		}
	}
}
