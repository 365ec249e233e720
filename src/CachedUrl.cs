using System.Collections;
using UnityEngine;

/// <summary>
/// An image at a URL, downloaded once: a URL already loaded and not yet unloaded from
/// WwwTexturePool is not asked again. The texture is null until loaded, and after a failure.
/// </summary>
public class CachedUrl
{
	public string url;
	public Texture2D texture;

	protected Transform owner;

	/// <summary>
	/// The texture is kept in WwwTexturePool under the owner, which frees it with its screen.
	/// </summary>
	public CachedUrl(MonoBehaviour owner)
	{
		this.owner = owner.transform;
	}

	public CachedUrl(string url)
	{
		this.url = url;
	}

	public IEnumerator LoadCachedUrl(string url)
	{
		this.url = url;
		texture = WwwTexturePool.Find(url);
		if (texture != null)
		{
			yield break;
		}
		WWW www = new WWW(url);
		yield return www;
		if (string.IsNullOrEmpty(www.error))
		{
			texture = www.texture;
			WwwTexturePool.Add(url, texture, owner);
		}
		else
		{
			Debug.LogWarning("[CachedUrl] " + url + ": " + www.error);
		}
	}

	/// <summary>
	/// Loads the image for a sprite of at least size pixels; every image of the URL serves.
	/// </summary>
	public IEnumerator Load(int size)
	{
		return LoadCachedUrl(url);
	}
}
