// Stand-in for the Unity engine's GameObject: components, active state, find by name, messages by name.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal Transform transform_;
		internal bool isAsset;
		// Stands for a missing prefab (or a part of one): it holds whatever component the code asks of it.
		internal bool placeholder;
		internal bool keepOnLoad;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name) : this(name, null)
		{
			AddComponent(typeof(Transform));
		}

		internal GameObject(string name, Transform unused)
		{
			this.name = name;
			Engine.objects.Add(this);
		}

		public Transform transform { get { return transform_; } }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// Any value is kept, where Unity accepts only layers 0 to 31 and logs an error for others.
		/// </summary>
		public int layer { get; set; }
		public bool activeSelf { get; internal set; } = true;

		public bool activeInHierarchy
		{
			get
			{
				if (destroyed || isAsset || !activeSelf)
					return false;
				Transform parent = transform_ != null ? transform_.parent_ : null;
				return parent == null || parent.gameObject.activeInHierarchy;
			}
		}

		public bool active
		{
			get { return activeInHierarchy; }
			set { SetActive(value); }
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }

		public void SetActive(bool value)
		{
			ChangeActive(() => activeSelf = value);
		}

		public void SetActiveRecursively(bool state)
		{
			ChangeActive(() => SetAll(transform_, state));
		}

		static void SetAll(Transform t, bool state)
		{
			t.gameObject.activeSelf = state;
			foreach (Transform child in t.children)
				SetAll(child, state);
		}

		// Runs a change of active state or parent and sends OnEnable/OnDisable (and a first Awake) where it changed.
		internal void ChangeActive(Action change)
		{
			var all = new List<GameObject>();
			Collect(transform_, all);
			bool[] before = all.Select(g => g.activeInHierarchy).ToArray();
			change();
			for (int i = 0; i < all.Count; i++)
			{
				bool now = all[i].activeInHierarchy;
				if (now && !before[i])
					all[i].Activated();
				else if (!now && before[i])
					all[i].Deactivated();
			}
		}

		internal static void Collect(Transform t, List<GameObject> all)
		{
			all.Add(t.gameObject);
			foreach (Transform child in t.children)
				Collect(child, all);
		}

		internal void Activated()
		{
			foreach (MonoBehaviour mb in components.OfType<MonoBehaviour>().ToArray())
			{
				if (!activeInHierarchy)
					return;
				mb.Activated();
			}
		}

		internal void Deactivated()
		{
			foreach (MonoBehaviour mb in components.OfType<MonoBehaviour>().ToArray())
				mb.Deactivated();
		}

		internal override void DestroyNow()
		{
			if (destroyed)
				return;
			if (activeInHierarchy)
				ChangeActive(() => activeSelf = false);
			var all = new List<GameObject>();
			Collect(transform_, all);
			foreach (GameObject go in all)
			{
				foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToArray())
					mb.Destroyed();
				foreach (Component c in go.components)
					c.destroyed = true;
				go.destroyed = true;
				Engine.objects.Remove(go);
			}
			Transform parent = transform_.parent_;
			if (parent != null)
				parent.children.Remove(transform_);
		}

		// A name with '/' is a path through the tree (from a root object when it starts with '/').
		public static GameObject Find(string name)
		{
			if (!name.Contains("/"))
				return Engine.objects.FirstOrDefault(go => go.name == name && go.activeInHierarchy);
			string path = name.TrimStart('/');
			int slash = path.IndexOf('/');
			string first = slash < 0 ? path : path.Substring(0, slash);
			foreach (GameObject go in Engine.objects)
			{
				if (go.name != first || name.StartsWith("/") && go.transform_.parent_ != null)
					continue;
				Transform found = slash < 0 ? go.transform_ : go.transform_.Find(path.Substring(slash + 1));
				if (found != null && found.gameObject.activeInHierarchy)
					return found.gameObject;
			}
			return null;
		}

		public Component AddComponent(Type componentType)
		{
			foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(rc.m_Type0) == null)
					AddComponent(rc.m_Type0);
			var c = (Component)Activator.CreateInstance(componentType, true);
			c.gameObject = this;
			components.Add(c);
			if (c is Transform t0 && transform_ == null)
				transform_ = t0;
			// A placeholder has the new component filled in by Placeholder.Fill, where Unity adds
			// the component as it is.
			if (placeholder)
				Placeholder.Fill(c);
			if (c is MonoBehaviour mb && activeInHierarchy)
				mb.Activated();
			return c;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			Component found = components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
			if (found != null || !placeholder || destroyed || !type.IsSubclassOf(typeof(Component)))
				return found;
			// On a placeholder a missing component is made up: a concrete class for the asked
			// type, if one is found, is added and returned, where Unity returns null.
			Type concrete = Placeholder.Concrete(type);
			return concrete != null ? AddComponent(concrete) : null;
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public Component[] GetComponents(Type type)
		{
			return components.Where(c => type.IsInstanceOfType(c) && !c.destroyed).ToArray();
		}

		public Component GetComponentInChildren(Type type)
		{
			// With nothing found in the tree, a placeholder falls back to GetComponent, which can
			// add the component to it, where Unity returns null.
			return GetComponentsInChildren(type, false).FirstOrDefault() ?? (placeholder ? GetComponent(type) : null);
		}

		public T GetComponentInChildren<T>()
		{
			return (T)(object)GetComponentInChildren(typeof(T));
		}

		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
		{
			var all = new List<GameObject>();
			Collect(transform_, all);
			return all.Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.GetComponents(type)).ToArray();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
		}

		public void SendMessage(string methodName)
		{
			SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value)
		{
			SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			SendMessage(methodName, null, options);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!Receive(methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		// Calls the message on every behaviour of this object, if it is active; tells whether one had it.
		bool Receive(string methodName, object value)
		{
			bool received = false;
			if (activeInHierarchy)
				foreach (MonoBehaviour mb in components.OfType<MonoBehaviour>().ToArray())
					received |= !mb.destroyed && Engine.Call(mb, methodName, value);
			return received;
		}

		public void BroadcastMessage(string methodName)
		{
			BroadcastMessage(methodName, SendMessageOptions.RequireReceiver);
		}

		public void BroadcastMessage(string methodName, SendMessageOptions options)
		{
			var all = new List<GameObject>();
			Collect(transform_, all);
			bool received = false;
			foreach (GameObject go in all)
				received |= go.Receive(methodName, null);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}
	}

	public enum SendMessageOptions
	{
		RequireReceiver,
		DontRequireReceiver
	}
}
