// Stand-in for the content of the game's missing prefabs: a component on a placeholder gets its serialized fields as a prefab would hold them.
using System;
using System.Reflection;

namespace UnityEngine
{
	static class Placeholder
	{
		const int MaxDepth = 3;

		// Public strings, arrays, lists and [Serializable] classes are never null after the engine loads them; a reference to an
		// object or component becomes a blank child that carries it, down to a few levels.
		internal static void Fill(Component component)
		{
			int depth = 0;
			Transform root = component.gameObject.transform;
			for (; root.parent_ != null && root.gameObject.placeholder; root = root.parent_)
				depth++;
			depth += root.gameObject.placeholderDepth;
			for (Type t = component.GetType(); t != null && t != typeof(MonoBehaviour) && t.IsSubclassOf(typeof(MonoBehaviour)); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!f.IsPublic || f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly || f.GetValue(component) != null)
						continue;
					object value = Value(f, component, depth);
					if (value != null)
						f.SetValue(component, value);
				}
			}
		}

		// An abstract component type is carried by its nearest concrete kind.
		internal static Type Concrete(Type type)
		{
			if (!type.IsAbstract)
				return type;
			Type found = null;
			foreach (Type t in type.Assembly.GetTypes())
				if (t.IsSubclassOf(type) && !t.IsAbstract && (found == null || t.Name.Length < found.Name.Length))
					found = t;
			return found;
		}

		static object Value(FieldInfo f, Component owner, int depth)
		{
			Type type = f.FieldType;
			if (type == typeof(string))
				return "";
			if (type.IsArray)
				return Array.CreateInstance(type.GetElementType(), 0);
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(System.Collections.Generic.List<>))
				return Activator.CreateInstance(type);
			if (!typeof(Object).IsAssignableFrom(type))
				return type.IsClass && type.IsDefined(typeof(SerializableAttribute), false) && type.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(type) : null;
			type = Concrete(type);
			if (depth >= MaxDepth || type == null || type == typeof(MonoBehaviour) || type == typeof(Behaviour) || type != typeof(GameObject) && !type.IsSubclassOf(typeof(Component)))
				return null;
			var child = new GameObject(f.Name);
			child.placeholder = true;
			if (f.Name.EndsWith("Prefab"))
			{
				// A prefab field names another prefab, not a part of this one, so a copy of this one doesn't carry it.
				Engine.objects.Remove(child);
				child.isAsset = true;
				child.placeholderDepth = depth + 1;
			}
			else
			{
				child.transform.parent_ = owner.transform;
				owner.transform.children.Add(child.transform);
			}
			if (type == typeof(GameObject))
				return child;
			if (type == typeof(Transform))
				return child.transform;
			return child.GetComponent(type);
		}
	}
}
