using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Helpers for the scene tree, materials, sprites and the screen, used all over the game.
/// </summary>
public static class Utils
{
	/// <summary>
	/// Screen pixels per scene unit.
	/// </summary>
	public static float unitSize = 2f;

	/// <summary>
	/// Size, in pixels, asked of images where the smallest will do.
	/// </summary>
	public const int SmallestSpriteSize = 64;

	/// <summary>
	/// Share of its depth a tree keeps after CompressZ.
	/// </summary>
	const float zCompression = 0.1f;

	/// <summary>
	/// Width and height of the screen in scene units.
	/// </summary>
	public static Vector2 screenSizeInUnits
	{
		get { return new Vector2(Screen.width / unitSize, Screen.height / unitSize); }
	}

	/// <summary>
	/// Parents child to parent, keeping the child's local position, rotation and scale, which
	/// are then read against the new parent.
	/// </summary>
	public static void SetParent(Transform child, Transform parent)
	{
		Vector3 position = child.localPosition;
		Quaternion rotation = child.localRotation;
		Vector3 scale = child.localScale;
		child.parent = parent;
		child.localPosition = position;
		child.localRotation = rotation;
		child.localScale = scale;
	}

	public static void ChangeLayersRecursively(Transform root, string layerName)
	{
		root.gameObject.layer = LayerMask.NameToLayer(layerName);
		foreach (Transform child in root)
		{
			ChangeLayersRecursively(child, layerName);
		}
	}

	/// <summary>
	/// Flattens the tree under root in Z: every local depth shrinks by the same share, so the
	/// order in depth stays and the whole fits in a thin layer. Children added later keep their
	/// depth.
	/// </summary>
	public static void CompressZ(Transform root)
	{
		foreach (Transform child in root)
		{
			Vector3 position = child.localPosition;
			position.z *= zCompression;
			child.localPosition = position;
			CompressZ(child);
		}
	}

	public static void DestroyAllChildren(Transform transform)
	{
		transform.DestroyAllChildren();
	}

	public static void DestroyAllChildrenImmediate(Transform transform)
	{
		for (int i = transform.childCount - 1; i >= 0; i--)
		{
			Object.DestroyImmediate(transform.GetChild(i).gameObject);
		}
	}

	public static void SetMaterialColor(GameObject gameObject, Color color, bool recursive = false)
	{
		if (gameObject.renderer != null)
		{
			gameObject.renderer.material.color = color;
		}
		if (recursive)
		{
			foreach (Transform child in gameObject.transform)
			{
				SetMaterialColor(child.gameObject, color, true);
			}
		}
	}

	public static void SetAlpha(GameObject gameObject, float alpha, bool recursive)
	{
		if (gameObject.renderer != null)
		{
			Color color = gameObject.renderer.material.color;
			color.a = alpha;
			gameObject.renderer.material.color = color;
		}
		if (recursive)
		{
			foreach (Transform child in gameObject.transform)
			{
				SetAlpha(child.gameObject, alpha, true);
			}
		}
	}

	/// <summary>
	/// Scales the object so that its larger side on screen is maxSize units.
	/// </summary>
	public static void ScaleObject(GameObject gameObject, float maxSize)
	{
		Vector3 size = gameObject.renderer.bounds.size;
		float larger = Mathf.Max(size.x, size.y);
		if (larger > 0f)
		{
			gameObject.transform.localScale *= maxSize / larger;
		}
	}

	/// <summary>
	/// Loads the image at url into the sprite; on failure the sprite's texture is null.
	/// </summary>
	public static IEnumerator UpdateSprite(Sprite sprite, string url)
	{
		CachedUrl image = new CachedUrl(sprite);
		yield return sprite.StartCoroutine(image.LoadCachedUrl(url));
		UpdateSpriteFromCachedUrl(sprite, image);
	}

	public static void UpdateSpriteFromCachedUrl(Sprite sprite, CachedUrl url)
	{
		UpdateSpriteFromTexture(sprite, url.texture);
	}

	public static void UpdateSpriteFromTexture(Sprite sprite, Texture2D texture)
	{
		sprite.SetTexture(texture);
	}

	public static void UpdateColor(Mesh mesh, Color color)
	{
		Color[] colors = new Color[mesh.vertices.Length];
		for (int i = 0; i < colors.Length; i++)
		{
			colors[i] = color;
		}
		mesh.colors = colors;
	}

	/// <summary>
	/// Shuffles the items from index from up to, but not including, index to.
	/// </summary>
	public static void Shuffle<T>(this IList<T> list, int from, int to)
	{
		for (int i = from; i < to - 1; i++)
		{
			int j = Random.Range(i, to);
			T item = list[i];
			list[i] = list[j];
			list[j] = item;
		}
	}

	public static void Swap<T>(ref T a, ref T b)
	{
		T c = a;
		a = b;
		b = c;
	}

	/// <summary>
	/// iPad screens are 4:3.
	/// </summary>
	public static bool IsIpad()
	{
		return (float)Screen.width / Screen.height < 1.4f;
	}

	/// <summary>
	/// Screens wider than 16:10, such as 16:9.
	/// </summary>
	public static bool isWideScreen()
	{
		return (float)Screen.width / Screen.height > 1.6f;
	}

	public static bool IsOldDevice()
	{
		return MemoryManager.isLowMemoryDevice();
	}
}
