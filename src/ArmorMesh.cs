/*
 * Picks and applies the texture for an armor piece's meshes from a Model.Armor's career, level and
 * type, and maps a broken weapon's pieces onto the same material. UpdateArmor stores the armor and
 * collects meshes through the BoneMesh base on first use. It then applies the path that
 * GetTextureName builds. SetMaterialForBrokenWeapon reads both the stored armor and the first
 * collected mesh, so UpdateArmor must have run before it.
 */
using UnityEngine;

public class ArmorMesh : BoneMesh
{
    public Model.Armor.Type armorType;
    protected Model.Armor armor;

    public virtual void UpdateArmor(Model.Armor armor)
    {
        this.armor = armor;
        if (!isInitialized)
        {
            InitMeshes();
        }
        UpdateTexture(GetTextureName());
    }

    protected override string GetTextureName()
    {
        if (armor == null)
        {
            // With no armor a fixed empty texture is used, so nothing below needs armor fields.
            return "Armors/empty_texture";
        }
        else
        {
            string textureName = "Armors/" + armor.career + "/";
            // Texture tier is level / 5 + 1, and the next line caps it at 5. For example, level 12
            // gives 3, level 20 gives 5, and level 30 gives 7, which becomes 5.
            int textureNumber = armor.level / 5 + 1;
            if (textureNumber > 4) textureNumber = 5;
            // The "_player" part of the career folder is kept only for tier-1 helm and body
            // textures; every other tier or type drops it from the path.
            if (textureNumber != 1 || (armor.armorType != Model.Armor.Type.Helm && armor.armorType != Model.Armor.Type.Body))
            {
                textureName = textureName.Replace("_player", string.Empty);
            }
            string fileName = armor.armorType.ToString() + textureNumber.ToString();

            // For these three careers the file name comes from materialName instead of type plus
            // tier. Arms also append the type name, for example materialName followed by "Arms".
            if(armor.career == "unique" || armor.career == "SpecialSet1" || armor.career == "SpecialSet2")
            {
                if (armor.armorType != Model.Armor.Type.Arms)
                {
                    fileName = armor.materialName;
                }
                else
                {
                    fileName = armor.materialName + armor.armorType.ToString();
                }
            }

            textureName += fileName;

            Log.TODO("Remove");
            // The built path is looked up under Textures/HighRes. If nothing loads there, the path
            // falls back to the tier-1 texture for this armor type in the normal folder.
            Object texture = Resources.Load("Textures/HighRes/" + textureName);
            if (texture == null)
            {
                Log.Error("Use on texture for all knights");
                textureName = "Armors/normal/" + armor.armorType.ToString() + 1;
            }

            return textureName;
        }
    }

    public void SetMaterialForBrokenWeapon(Transform dstTransform)
    {
        // Only lance and body pieces pass; any other type logs an error and leaves the destination
        // meshes untouched.
        if (armor.armorType != Model.Armor.Type.Lance && armor.armorType != Model.Armor.Type.Body)
        {
            Debug.LogError("Only for weapons");
            return;
        }

        Material mat = GetMaterial(GetTextureName(), armor.GetArmorColor(), armor.colorMode);
        MeshFilter[] dstFilters = dstTransform.GetComponentsInChildren<MeshFilter>();

        Rect dstBounds = GetBounds(dstFilters);
        Rect srcBounds = new Rect(0f, 0f, 1f, 1f);
        // The source UV box runs from the origin to the second UV of the first collected mesh.
        // With no meshes it stays the whole unit square.
        if (meshes.Count > 0)
        {
            Vector2 max = meshes[0].sharedMesh.uv[1];
            srcBounds = Rect.MinMaxRect(0, 0, max.x, max.y);
        }

        // These scales map the destination's UV bounds onto the source box. For example, a
        // destination width of 0.5 and a source width of 0.25 give an xScale of 0.5.
        float xScale = srcBounds.width / dstBounds.width;
        float yScale = srcBounds.height / dstBounds.height;
        
        foreach (MeshFilter filter in dstFilters)
        {
            filter.renderer.material = mat;
            Mesh mesh = filter.mesh;
            Vector2[] uvs = new Vector2[mesh.uv.Length];
            for (int i = 0; i != mesh.uv.Length; i++)
            {
                Vector2 uv = mesh.uv[i];
                // Each UV is shifted to the destination box origin, scaled, then moved to the
                // source box origin. With dst xMin 0.2, xScale 0.5 and src xMin 0, a uv.x of 0.6
                // becomes 0.2.
                uvs[i] = new Vector2(srcBounds.xMin + (uv.x - dstBounds.xMin) * xScale, srcBounds.yMin + (uv.y - dstBounds.yMin) * yScale);
            }
            mesh.uv = uvs;
        }
    }

    /// <summary>
    /// Returns the bounding box of a UV array; an empty array gives a zero Rect.
    /// </summary>
    private static Rect GetBounds(Vector2[] data)
    {
        if (data.Length == 0)
        {
            return new Rect();
        }
        float minX, maxX, minY, maxY;
        Vector2 uv = data[0];
        minX = uv.x;
        maxX = uv.x;
        minY = uv.y;
        maxY = uv.y;
        for (int i = 1; i != data.Length; i++)
        {
            uv = data[i];
            minX = Mathf.Min(minX, uv.x);
            maxX = Mathf.Max(maxX, uv.x);
            minY = Mathf.Min(minY, uv.y);
            maxY = Mathf.Max(maxY, uv.y);
        }
        return Rect.MinMaxRect(minX, minY, maxX, maxY);
    }

    /// <summary>
    /// Returns one bounding box over every filter's UVs, seeded from the first filter's first UV.
    /// It needs at least one filter with a non-empty UV array, or the indexing fails.
    /// </summary>
    private static Rect GetBounds(MeshFilter[] filters)
    {
        float minX, maxX, minY, maxY;
        Vector2 uv = filters[0].sharedMesh.uv[0];
        minX = uv.x;
        maxX = uv.x;
        minY = uv.y;
        maxY = uv.y;
        foreach (MeshFilter filter in filters)
        {
            Vector2[] uvs = filter.sharedMesh.uv;
            for (int i = 1; i < uvs.Length; i++)
            {
                uv = uvs[i];
                minX = Mathf.Min(minX, uv.x);
                maxX = Mathf.Max(maxX, uv.x);
                minY = Mathf.Min(minY, uv.y);
                maxY = Mathf.Max(maxY, uv.y);
            }
        }
        return Rect.MinMaxRect(minX, minY, maxX, maxY);
    }
}
