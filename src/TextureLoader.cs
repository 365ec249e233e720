using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Materials for the knights' textures and atlases: each is made once from a default material
/// and shared until DestroyMaterials, which runs before a level loads.
/// </summary>
public static class TextureLoader
{
	static Dictionary<string, Material> materials = new Dictionary<string, Material>();

	public static Material GetMaterialByName(Texture2D atlas, string defaultMaterialPath, string suffix)
	{
		return GetMaterial(atlas.name + suffix, defaultMaterialPath, atlas, Color.white);
	}

	/// <summary>
	/// The texture is read from Textures/HighRes/; each colour mode and main colour gets its own
	/// material.
	/// </summary>
	public static Material GetMaterialByTextureName(string textureName, string defaultMaterialPath, int colorMode, Color mainColor)
	{
		return GetMaterial(textureName + "/" + colorMode + "/" + mainColor, defaultMaterialPath, (Texture)Resources.Load("Textures/HighRes/" + textureName, typeof(Texture)), mainColor);
	}

	public static void DestroyMaterials()
	{
		foreach (Material material in materials.Values)
		{
			Object.Destroy(material);
		}
		materials.Clear();
	}

	static Material GetMaterial(string key, string defaultMaterialPath, Texture texture, Color color)
	{
		Material material;
		if (!materials.TryGetValue(key, out material) || material == null)
		{
			material = (Material)Object.Instantiate(Resources.Load(defaultMaterialPath, typeof(Material)));
			material.mainTexture = texture;
			material.color = color;
			materials[key] = material;
		}
		return material;
	}
}
