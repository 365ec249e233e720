/*
 * Textures a bare body part. UpdateBody stores the knight, gathers meshes on first use and applies
 * a texture from the naked folder. The name is built from the part type, with a separate texture
 * only for a vampire career's chest.
 */
using UnityEngine;

public class BodyMesh : BoneMesh
{
    public Model.BodyType type;
    protected Model.Knight knight;

    public virtual void UpdateBody(Model.Knight knight)
    {
        this.knight = knight;
        if (!isInitialized)
        {
            InitMeshes();
        }
        UpdateTexture(GetTextureName());
    }

    /// <summary>
    /// Left empty here, so calling it on a plain body part changes nothing.
    /// </summary>
    public virtual void WearArmor(bool b)
    {
    }

    protected override string GetTextureName()
    {
        if (knight.career.name == "vampire" && type == Model.BodyType.Chest)
        {
            return "Armors/naked/" + type.ToString() + "_vampire";
        }
        else
        {
            return "Armors/naked/" + type.ToString();
        }
    }
}
