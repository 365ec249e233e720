using System.Collections;
using UnityEngine;

/// <summary>
/// The game's own sprite: a quad on its MeshFilter showing its material's texture, tinted by
/// color. A new texture sets uv_width and uv_height to its size in pixels and xy_width to its
/// width in scene units; the quad is xy_width wide (0 hides it) and uv_height pixels high. Its
/// image can also come from a URL (block).
/// </summary>
[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(Renderer))]
public class Sprite : MonoBehaviour
{
	public float xy_width;
	public float uv_width;
	public float uv_height;
	public Color color = Color.white;
	public CachedUrl block;

	protected Texture shownTexture;

	public Material material
	{
		get { return renderer.material; }
		set { renderer.material = value; }
	}

	public void LateUpdate()
	{
		ForceUpdate(material.mainTexture != shownTexture);
	}

	/// <summary>
	/// Rebuilds the quad; resize first takes the size of the material's texture, if it has one.
	/// </summary>
	public void ForceUpdate(bool resize)
	{
		shownTexture = material.mainTexture;
		if (resize && shownTexture != null)
		{
			uv_width = shownTexture.width;
			uv_height = shownTexture.height;
			xy_width = uv_width / Utils.unitSize;
		}
		float x = xy_width / 2f;
		float y = uv_height / Utils.unitSize / 2f;
		Mesh mesh = GetComponent<MeshFilter>().mesh;
		mesh.Clear();
		mesh.vertices = new Vector3[] { new Vector3(-x, -y, 0f), new Vector3(-x, y, 0f), new Vector3(x, y, 0f), new Vector3(x, -y, 0f) };
		mesh.uv = new Vector2[] { new Vector2(0f, 0f), new Vector2(0f, 1f), new Vector2(1f, 1f), new Vector2(1f, 0f) };
		mesh.triangles = new int[] { 0, 1, 2, 0, 2, 3 };
		Utils.UpdateColor(mesh, color);
		mesh.RecalculateBounds();
	}

	public void SetTexture(Texture texture)
	{
		material.mainTexture = texture;
		LateUpdate();
	}

	/// <summary>
	/// Shows the image of block; if it cannot be loaded, the sprite keeps its texture.
	/// </summary>
	public IEnumerator Load()
	{
		yield return StartCoroutine(block.Load(Utils.SmallestSpriteSize));
		if (block.texture != null)
			SetTexture(block.texture);
	}
}
