// Stand-in for the content of the game's missing prefabs: a component on a placeholder gets its serialized fields as a prefab would hold them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	static class Placeholder
	{
		// Public strings, arrays, lists and [Serializable] classes are never null after the engine loads them; a reference to an
		// object or component becomes a blank child that carries it, down to where a class comes round again, and a prefab field
		// the blank prefab of its class. The start's data of the prefab (Engine.prefabData) sets what a blank lacks, or leaves a field empty.
		internal static void Fill(Component component)
		{
			// A prefab's renderer draws with a material.
			if (component is Renderer renderer)
				renderer.sharedMaterial = new Material((Shader)null);
			for (Type t = component.GetType(); t != null && t != typeof(MonoBehaviour) && t.IsSubclassOf(typeof(MonoBehaviour)); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!f.IsPublic || f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly || f.GetValue(component) != null)
						continue;
					object value = Value(f.Name, f.FieldType, component);
					if (value != null)
						f.SetValue(component, value);
				}
			}
			if (Engine.prefabData == null || !(component is MonoBehaviour))
				return;
			foreach (KeyValuePair<string, object> data in Engine.prefabData(component))
			{
				FieldInfo f = component.GetType().GetField(data.Key);
				if (f == null && data.Value is Type)
				{
					// A part's name may be a path: the part goes under the part that the path names; named after a field, it is that field's.
					int slash = data.Key.LastIndexOf('/');
					string leaf = data.Key.Substring(slash + 1);
					if (component.transform.Find(data.Key) == null)
					{
						Component part = ((GameObject)Value(leaf, typeof(GameObject), slash < 0 ? component.transform : component.transform.Find(data.Key.Substring(0, slash)))).GetComponent((Type)data.Value);
						component.GetType().GetField(leaf)?.SetValue(component, part);
					}
				}
				else if (f == null)
					continue; // a value by the part's name, for another component on it
				else if (data.Value is Type carried)
					f.SetValue(component, Carrying(Value(f.Name, f.FieldType == typeof(GameObject) ? f.FieldType : carried, component), carried));
				else if (data.Value is Type[] classes)
				{
					// Slots holding the prefabs of these classes; a null class leaves its slot empty.
					Array slots = Array.CreateInstance(f.FieldType.GetElementType(), classes.Length);
					for (int i = 0; i < classes.Length; i++)
						if (classes[i] != null)
							slots.SetValue(((GameObject)Resources.Load("Prefabs/" + classes[i].Name)).GetComponent(classes[i]), i);
					f.SetValue(component, slots);
				}
				else if (data.Value is int count)
				{
					Array slots = Array.CreateInstance(f.FieldType.GetElementType(), count);
					for (int i = 0; i < count; i++)
						slots.SetValue(Value(f.Name.EndsWith("Prefabs") ? f.Name.TrimEnd('s') : f.Name + i, slots.GetType().GetElementType(), component), i);
					f.SetValue(component, slots);
				}
				else
				{
					// A field that the prefab leaves empty holds no blank part.
					GameObject part = f.GetValue(component) is Component carrier ? carrier.gameObject : f.GetValue(component) as GameObject;
					if (data.Value == null && part != null && part.transform.parent_ == component.transform)
						Object.DestroyImmediate(part);
					f.SetValue(component, data.Value);
				}
			}
		}

		static object Carrying(object blank, Type carried)
		{
			if (blank is GameObject go)
				go.GetComponent(carried);
			return blank;
		}

		// A part's class that a blank up the chain already carries: its parts would come round to it again.
		static bool Carried(Type type, Component owner)
		{
			for (Transform t = owner.transform; t != null && t.gameObject.placeholder; t = t.parent_)
				if (t.gameObject.components.Any(c => c.GetType() == type))
					return true;
			return false;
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

		static object Value(string name, Type type, Component owner)
		{
			if (type == typeof(string))
				return "";
			if (type.IsArray)
				return Array.CreateInstance(type.GetElementType(), 0);
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
				return Activator.CreateInstance(type);
			if (!typeof(Object).IsAssignableFrom(type))
				return type.IsClass && type.IsDefined(typeof(SerializableAttribute), false) && type.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(type) : null;
			type = Concrete(type);
			if (type == null || type == typeof(MonoBehaviour) || type == typeof(Behaviour) || type != typeof(GameObject) && !type.IsSubclassOf(typeof(Component)))
				return null;
			GameObject child;
			// A prefab field names another prefab, not a part of this one: the blank prefab of its class, shared as a prefab is.
			if (name.EndsWith("Prefab"))
				child = (GameObject)Resources.Load("Prefabs/" + (type == typeof(GameObject) ? owner.GetType().Name + "/" + name : type.Name), typeof(GameObject));
			else if (type.IsSubclassOf(typeof(MonoBehaviour)) && Carried(type, owner))
				return null;
			else
			{
				child = new GameObject(name);
				child.placeholder = true;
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
