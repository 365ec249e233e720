// Stand-in for the Unity engine's Resources: no asset files exist, so a load gives a blank placeholder of the asked type.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Resources
	{
		internal static Dictionary<(string, Type), Object> cache = new Dictionary<(string, Type), Object>();

		// Without a type, the path's first folder says what it holds (Textures, Materials); anything else is a prefab.
		public static Object Load(string path)
		{
			Type type = path.StartsWith("Textures/") ? typeof(Texture2D) : path.StartsWith("Materials/") ? typeof(Material) : typeof(GameObject);
			return Load(path, type);
		}

		public static T[] LoadAll<T>(string path) where T : Object
		{
			return new[] { (T)Load(path, typeof(T)) };
		}

		// A prefab whose file name is the name of one of the project's MonoBehaviour classes carries that component.
		public static Object Load(string path, Type systemTypeInstance)
		{
			Type type = systemTypeInstance == typeof(Object) ? typeof(GameObject) : systemTypeInstance == typeof(Texture) ? typeof(Texture2D) : systemTypeInstance;
			if (cache.TryGetValue((path, type), out Object asset))
				return asset;
			string file = path.Substring(path.LastIndexOf('/') + 1);
			// As in the engine, a resource is named without its file's extension: a name with one finds nothing.
			if (file.Contains('.'))
				return null;
			if (type == typeof(GameObject))
			{
				var go = new GameObject(file);
				Engine.objects.Remove(go);
				go.isAsset = true;
				go.placeholder = true;
				// Kept before its component fills, so a prefab that names its own class again gets this one.
				cache[(path, type)] = go;
				Type component = file == "" ? null : Engine.FindType(file);
				if (component != null && component.IsSubclassOf(typeof(MonoBehaviour)) && !component.IsAbstract)
					go.AddComponent(component);
				return go;
			}
			else
			{
				asset = (Object)Activator.CreateInstance(type, true);
				asset.name = file;
			}
			cache[(path, type)] = asset;
			return asset;
		}

		public static void UnloadAsset(Object assetToUnload)
		{
			foreach (var key in cache.Where(kv => kv.Value == assetToUnload).Select(kv => kv.Key).ToArray())
				cache.Remove(key);
		}
	}
}
