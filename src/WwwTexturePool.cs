using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Textures downloaded through WWW, each kept with the transform that shows it, so that a screen
/// can free the textures under it before it goes.
/// </summary>
public static class WwwTexturePool
{
	class Entry
	{
		public string url;
		public Texture2D texture;
		public Transform owner;
	}

	static List<Entry> entries = new List<Entry>();

	/// <summary>
	/// A texture already downloaded from url and not yet unloaded, else null.
	/// </summary>
	public static Texture2D Find(string url)
	{
		Entry entry = entries.Find(e => e.url == url && e.texture != null);
		return entry == null ? null : entry.texture;
	}

	public static void Add(string url, Texture2D texture, Transform owner)
	{
		entries.Add(new Entry { url = url, texture = texture, owner = owner });
	}

	/// <summary>
	/// Destroys the textures whose owner is root or under it, or is gone; null destroys all.
	/// </summary>
	public static void UnloadTextures(Transform root)
	{
		foreach (Entry entry in entries.FindAll(e => root == null || e.owner == null || IsUnder(e.owner, root)))
		{
			Object.Destroy(entry.texture);
			entries.Remove(entry);
		}
	}

	static bool IsUnder(Transform transform, Transform root)
	{
		for (; transform != null; transform = transform.parent)
		{
			if (transform == root)
			{
				return true;
			}
		}
		return false;
	}
}
