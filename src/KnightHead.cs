/*
 * Drives the face sprite on a knight's head. Awake finds the face toggle button, and SetFace loads
 * a face texture from Resources under a caption that depends on the face type and the helm flag,
 * then places the face for either the model or the UI. AttachToBody parents the head under the
 * body's first helm mesh and counter-scales it to that helm. PutHelm stores the helm flag and
 * reapplies the current face, so the texture switches without the caller knowing the face.
 * OnDestroy unloads a texture when a counter shared by all heads drops to zero for its name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class KnightHead : MonoBehaviour
{
    public enum FaceType
    {
        man1 = 0,
        man2,
        man3,
        man4,
        man5,
        girl1,
        girl2,
        girl3,
        girl4,
        girl5,
        end_player_face,
        knight_face,
        alchemist_face,
        mechanic_face,
        warlock_face,
        vampire_face,
    }

    public enum HairType
    {
        hair = 0,
        none
    }

    UIStateToggleBtn face;
    /// <summary>
    /// Shared by all heads and keyed by texture name. OnDestroy decrements the entry and unloads
    /// the texture at zero; names missing from the map are left alone.
    /// </summary>
    static Dictionary<string, int> faces = new Dictionary<string, int>();
    FaceType faceType;
    HairType hairType;
    int faceIndex;
    bool inHelm = true;
    bool male = true;

    public bool isMale()
    {
        // True only for man1 to man5, since no other enum name contains "man".
        return faceType.ToString().Contains("man");
    }

    public static bool isMale(FaceType _faceType)
    {
        return _faceType.ToString().Contains("man");
    }

    /// <summary>
    /// Only the ten player faces have their own UI offsets. Every other type, the non-player faces
    /// included, gets (0, 0, -1), and z is -1 in every case.
    /// </summary>
    public static Vector3 GetFaceOffset(FaceType type)
    {
        float z = -1;

        switch (type)
        {
            case FaceType.man1: return new Vector3(-5.5f, -1.25f, z);
            case FaceType.man2: return new Vector3(-3.5f, -2.08f, z);
            case FaceType.man3: return new Vector3(-2.5f, -2.75f, z);
            case FaceType.man4: return new Vector3(-3.42f, -1.80f, z);
            case FaceType.man5: return new Vector3(-2.4f, -0.83f, z);
            case FaceType.girl1: return new Vector3(0.5f, -0.5f, z);
            case FaceType.girl2: return new Vector3(1.5f, 0.0f, z);
            case FaceType.girl3: return new Vector3(0.0f, -1.5f, z);
            case FaceType.girl4: return new Vector3(0.0f, 0.0f, z);
            case FaceType.girl5: return new Vector3(-3.4f, 0.56f, z);
            default: return new Vector3(0.0f, 0.0f, z);
        }
    }

    /// <summary>
    /// A negative x mirrors the player faces. man4 is drawn slightly larger than the other men and
    /// the women use 1.5, while all other types keep unit scale with no mirroring.
    /// </summary>
    public static Vector3 GetFaceScale(FaceType type)
    {
        switch (type)
        {
            case FaceType.man1:
            case FaceType.man2:
            case FaceType.man3:
            case FaceType.man5: return new Vector3(-1.6f, 1.6f, 1.6f);
            case FaceType.man4: return new Vector3(-1.7f, 1.7f, 1.7f);

            case FaceType.girl1:
            case FaceType.girl2:
            case FaceType.girl3:
            case FaceType.girl4:
            case FaceType.girl5: return new Vector3(-1.5f, 1.5f, 1.5f);
            default : return new Vector3(1.0f, 1.0f, 1.0f);
        }
    }

    public void PutHelm(bool on)
    {
        inHelm = on;
        SetFace(faceType);
    }

    /// <summary>
    /// The type is stored first because GetFaceCaption reads the field. The model position is
    /// always refreshed, and forUI then overwrites it with the fixed UI offset and scale.
    /// </summary>
    public  void SetFace(FaceType faceType, bool forUI = false)
    {
        this.faceType = faceType;
        var oldmat = face.renderer.material.mainTexture;
        
        face.renderer.material.mainTexture = (Texture2D)Resources.Load("Textures/HighRes/faces/" + GetFaceCaption());
        Log.TODO("TODO correct optimization");

        UpdatePosition();
        if (forUI)
            UpdateUiPosition();
    }   

    void OnDestroy()
    {
        if (face == null || face.renderer.material.mainTexture == null)
            return;
        var faceCaption = face.renderer.material.mainTexture.name;

        if (faces.ContainsKey(faceCaption))
        {
            faces[faceCaption]--;
            if (faces[faceCaption] == 0)
            {
                Resources.UnloadAsset(face.renderer.material.mainTexture);
            }
        }
    }

    /// <summary>
    /// Types after end_player_face use their plain name. Player faces, and end_player_face itself,
    /// get "_on" when the helm is off, so girl2 without a helm loads
    /// Textures/HighRes/faces/girl2_on.
    /// </summary>
    string GetFaceCaption()
    {
        if (faceType > FaceType.end_player_face)
            return faceType.ToString();
        else
            return faceType.ToString() + (inHelm ? string.Empty : "_on");
    }

    void UpdatePosition()
    {
        face.transform.localPosition = GetFacePosition(faceType, face.transform.localPosition.z);
    }

    void UpdateUiPosition()
    {
        face.transform.localPosition = GetFaceOffset(faceType);
        face.transform.localScale  = GetFaceScale(faceType);
    }

    /// <summary>
    /// Every other member dereferences face, so a call to SetFace or PutHelm before Awake fails
    /// with a null reference.
    /// </summary>
    void Awake()
    {
        face = transform.FindChild("face").GetComponentInChildren<UIStateToggleBtn>();
    }

    /// <summary>
    /// Needs at least one Helm mesh on the body. Rotation, the reciprocal of the helm's world scale
    /// with x negated, and a career-based position are all set before parenting. After parenting,
    /// world z is set to the helm's world z plus 0.5.
    /// </summary>
    public void AttachToBody(KnightMesh body)
    {
        Transform helm = body.armorMeshes[Model.Armor.Type.Helm][0].transform;
        transform.rotation = helm.rotation;
        transform.localScale = new Vector3(-1.0f / helm.lossyScale.x, 1.0f / helm.lossyScale.y, 1.0f / helm.lossyScale.z);
        transform.localPosition = GetHeadPosition(body.GetCareer(Model.Armor.Type.Helm));

        Utils.SetParent(transform, helm);

        transform.position = new Vector3(transform.position.x, transform.position.y, helm.position.z + 0.5f);
    }

    /// <summary>
    /// Keeps the size of the current z but takes its sign from the head's x scale. For example, z
    /// 0.3 with x scale 1 gives -0.3, and with x scale -1 gives 0.3.
    /// </summary>
    private Vector3 GetFacePosition(FaceType faceType, float z)
    {
        z = Mathf.Abs(z);
        if (transform.localScale.x > 0f)
        {
            z = -z;
        }
        return new Vector3(0f, 0f, z);
    }

    /// <summary>
    /// Any career other than alchemist, normal or warlock gets the last offset.
    /// </summary>
    private Vector3 GetHeadPosition(string career)
    {
        if (career == "alchemist")
        {
            return new Vector3(0.09742271f, -0.4242044f, -0.1826141f);
        }
        if (career == "normal")
        {
            return new Vector3(0.02711333f, -0.4450756f, -0.4173502f);
        }
        if (career == "warlock")
        {
            return new Vector3(0.09684923f, -0.3885218f, -0.07554013f);
        }
        return new Vector3(0.0338687f, -0.2502633f, -0.3238047f);
    }
}
