/*
 * Base for body and armor parts, each owning the meshes in its subtree except those under nested
 * BoneMesh parts. InitMeshes collects them once, and isInitialized reports whether that has
 * happened. Subclasses then apply a material named by GetTextureName through UpdateTexture, and
 * UpdateColor tints vertex colors. Methods that walk meshes expect InitMeshes to have run.
 */
using UnityEngine;
using System.Collections.Generic;

public class BoneMesh : MonoBehaviour
{
    protected List<MeshFilter> meshes;

    protected bool isInitialized { get { return meshes != null; } }

    protected void InitMeshes()
    {
        meshes = new List<MeshFilter>();
        MeshFilter[] filters = GetComponentsInChildren<MeshFilter>();
        BoneMesh[] bodyPartMeshes = GetComponentsInChildren<BoneMesh>();
        List<Transform> ignoreTransforms = new List<Transform>();
        // Every transform under any other BoneMesh in the subtree is excluded, so a nested part's
        // meshes are left to that part.
        foreach (BoneMesh mesh in bodyPartMeshes)
        {
            if (mesh == this) continue;
            ignoreTransforms.AddRange(mesh.GetComponentsInChildren<Transform>());
        }
        foreach (MeshFilter mesh in filters)
        {
            Transform foundMesh = ignoreTransforms.Find(x => x.gameObject == mesh.gameObject);
            if (foundMesh == null)
            {
                meshes.Add(mesh);
            }
        }
    }

    protected void UpdateTexture(string textureName)
    {
        // Builds a white material with color mode 1, swaps its shader, and assigns that one
        // material to each collected mesh.
        Material mat = GetMaterial(textureName, Color.white, 1);
        mat.shader = Shader.Find("SpriteColored");
        foreach (MeshFilter m in meshes)
        {
            m.renderer.material = mat;
        }
        Log.TODO("Make shared material");
    }

    public void UpdateColor(Color c)
    {
        foreach (MeshFilter mf in meshes)
        {
            // Destroyed or missing filters are skipped, so the tint goes on to the rest.
            if (mf == null)
            {
                continue;
            }
            Mesh m = mf.mesh;
            Vector3[] vertices = m.vertices;
            // Every vertex gets the same color; the array length matches the vertex count.
            Color[] colors = new Color[vertices.Length];
            for (int i = 0; i < vertices.Length; ++i)
                colors[i] = c;
            m.colors = colors;
        }
    }

    protected virtual string GetTextureName()
    {
        return "empty_texture";
    }

    public Material GetMaterial(string textureName, Color mainColor, int colorMode = 1)
    {
        // All parts build from the same default knight material, with only the texture, color and
        // mode varying.
        return TextureLoader.GetMaterialByTextureName(textureName, "Materials/Knights/default", colorMode, mainColor);
    }
}
