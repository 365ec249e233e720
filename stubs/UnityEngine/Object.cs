// Stand-in for the Unity engine's Object: null semantics of destroyed objects, Instantiate, Destroy, Find.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int lastId;

		[NonSerialized] internal bool destroyed;
		[NonSerialized] int id = ++lastId;
		[NonSerialized] string objectName = "";

		public Object()
		{
		}

		public string name
		{
			get { return this is Component c ? c.gameObject.name : objectName; }
			set
			{
				if (this is Component c)
					c.gameObject.name = value;
				else
					objectName = value;
			}
		}

		static bool IsNull(Object o)
		{
			return (object)o == null || o.destroyed;
		}

		public static bool operator ==(Object x, Object y)
		{
			if ((object)x == null || (object)y == null)
				return IsNull(x) && IsNull(y);
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y)
		{
			return !(x == y);
		}

		public static implicit operator bool(Object exists)
		{
			return !IsNull(exists);
		}

		public override bool Equals(object other)
		{
			return other is Object o ? this == o : other == null && destroyed;
		}

		public override int GetHashCode()
		{
			return id;
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		public static void Destroy(Object obj)
		{
			Destroy(obj, 0);
		}

		public static void Destroy(Object obj, float t)
		{
			if (!IsNull(obj))
				Engine.destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}

		public static void DestroyObject(Object obj, float t)
		{
			Destroy(obj, t);
		}

		public static void DestroyImmediate(Object obj)
		{
			if (!IsNull(obj))
				obj.DestroyNow();
		}

		internal virtual void DestroyNow()
		{
			destroyed = true;
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null)
				go.transform.root.gameObject.keepOnLoad = true;
		}

		public static Object FindObjectOfType(Type type)
		{
			return FindObjectsOfType(type).FirstOrDefault();
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			var found = new List<Object>();
			foreach (GameObject go in Engine.objects)
			{
				if (!go.activeInHierarchy)
					continue;
				if (type.IsInstanceOfType(go))
					found.Add(go);
				found.AddRange(go.components.Where(c => type.IsInstanceOfType(c)));
			}
			// As in the engine, the array is of the type asked for, so a caller may cast it to that type's array.
			Object[] result = (Object[])Array.CreateInstance(type, found.Count);
			found.CopyTo(result);
			return result;
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Instantiate(original, t =>
			{
				t.position = position;
				t.rotation = rotation;
			});
		}

		public static Object Instantiate(Object original)
		{
			return Instantiate(original, null);
		}

		// Clones the object tree and its components; references to objects inside the tree point at the copies.
		// The copy is placed before its Awake runs.
		static Object Instantiate(Object original, Action<Transform> place)
		{
			if (IsNull(original))
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null)
			{
				Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
				CopyFields(original, copy, new Dictionary<Object, Object>(), 0);
				copy.objectName = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<Object, Object>();
			var pairs = new List<KeyValuePair<GameObject, GameObject>>();
			GameObject root = CloneTree(source, null, map, pairs);
			foreach (var pair in pairs)
				for (int i = 0; i < pair.Key.components.Count; i++)
					CopyFields(pair.Key.components[i], pair.Value.components[i], map, 0);
			root.name = source.name + "(Clone)";
			if (place != null)
				place(root.transform);
			foreach (var pair in pairs)
				if (pair.Value.activeInHierarchy)
					pair.Value.Activated();
			return map[original];
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<GameObject, GameObject>> pairs)
		{
			var go = new GameObject(source.name, null);
			map[source] = go;
			go.layer = source.layer;
			go.activeSelf = source.activeSelf;
			go.placeholder = source.placeholder;
			pairs.Add(new KeyValuePair<GameObject, GameObject>(source, go));
			foreach (Component c in source.components)
			{
				var copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.gameObject = go;
				go.components.Add(copy);
				map[c] = copy;
				if (copy is Transform t0 && go.transform_ == null)
					go.transform_ = t0;
			}
			Transform t = go.transform;
			t.parent_ = parent;
			if (parent != null)
				parent.children.Add(t);
			foreach (Transform child in source.transform.children)
				CloneTree(child.gameObject, t, map, pairs);
			return go;
		}

		// Copies the fields the engine would keep (not [NonSerialized], nor those of the engine's own bookkeeping):
		// values and strings as they are, objects remapped into the copied tree, arrays, lists, dictionaries and [Serializable] classes as copies.
		static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth)
		{
			for (Type t = from.GetType(); t != null && t != typeof(Object) && t != typeof(Component) && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				if (t == typeof(Behaviour))
				{
					((Behaviour)to).enabled_ = ((Behaviour)from).enabled_;
					continue;
				}
				// Private fields are copied as well, while Unity copies only public fields and
				// fields marked with SerializeField, so a clone here can keep private state that
				// Unity would reset.
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly && from is Object)
						continue;
					object value = f.GetValue(from);
					if (CopyValue(value, map, depth, out object copy))
						f.SetValue(to, copy);
				}
			}
		}

		static bool CopyValue(object value, Dictionary<Object, Object> map, int depth, out object copy)
		{
			copy = value;
			if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum)
				return true;
			if (value is Object o)
			{
				if (map.TryGetValue(o, out Object mapped))
					copy = mapped;
				return true;
			}
			if (depth > 7)
				return false;
			Type type = value.GetType();
			if (value is Array array)
			{
				var a = Array.CreateInstance(type.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
					if (CopyValue(array.GetValue(i), map, depth + 1, out object e))
						a.SetValue(e, i);
				copy = a;
				return true;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				var list = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value)
				{
					CopyValue(item, map, depth + 1, out object e);
					list.Add(e);
				}
				copy = list;
				return true;
			}
			// Unity does not serialize dictionaries, so a Unity clone keeps whatever the new
			// object's constructor set, while here the entries are copied, with the values
			// remapped and the keys shared.
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>))
			{
				var dictionary = (IDictionary)Activator.CreateInstance(type);
				foreach (DictionaryEntry entry in (IDictionary)value)
				{
					CopyValue(entry.Value, map, depth + 1, out object e);
					dictionary[entry.Key] = e;
				}
				copy = dictionary;
				return true;
			}
			if (type.IsValueType)
				return true;
			if (type.Assembly == typeof(object).Assembly || !type.IsDefined(typeof(SerializableAttribute), false) || typeof(Delegate).IsAssignableFrom(type) || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
				return false;
			copy = Activator.CreateInstance(type, true);
			CopyFields(value, copy, map, depth + 1);
			return true;
		}
	}
}
