/*
 * Keeps one loaded asset per path in the shared instance. A path that loads nothing, or whose
 * asset was destroyed and so compares null, is loaded again.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Resources.Load that loads each path once.
/// </summary>
public class ResourcesCache
{
	public static ResourcesCache instance = new ResourcesCache();

	protected Dictionary<string, Object> loaded = new Dictionary<string, Object>();

	public Object Load(string path)
	{
		Object asset;
		if (!loaded.TryGetValue(path, out asset) || asset == null)
		{
			asset = Resources.Load(path);
			loaded[path] = asset;
		}
		return asset;
	}
}
