/*
 * Wraps a knight prefab instance. The constructor indexes each ArmorMesh and BodyMesh under the
 * view by type, then pushes the knight's armor and body data into them and sets the head. A static
 * template knight is built once, when the class is first used, placed far away and stripped of
 * body, armor and weapon objects. CreateArmorModel clones single armor pieces from that template.
 * Lookups throw KeyNotFoundException when the prefab has no mesh for a type the knight data uses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Model;
using UnityEngine;

public class KnightMesh
{
    private Model.Knight knight;
    protected Transform view;
    public Dictionary<Model.Armor.Type, List<ArmorMesh>> armorMeshes = new Dictionary<Model.Armor.Type, List<ArmorMesh>>();
    public Dictionary<BodyType, List<BodyMesh>> bodyMeshes = new Dictionary<BodyType, List<BodyMesh>>();
    private String currentHorseCareer;

	/// <summary>
	/// Order matters here. Both dictionaries must be filled before SetMaterials and UpdateHead
	/// index them.
	/// </summary>
	public KnightMesh(Transform view, Model.Knight knight)
	{
        this.knight = knight;
        this.view = view;
        InitArmorTransforms();
        InitBodyTransforms();
        SetMaterials();
        UpdateHead(true);
	}

	private static KnightMesh meshInstance;

	/// <summary>
	/// Builds the cached template as soon as the class is first touched, so the first GetInstance
	/// or CreateArmorModel call already finds it.
	/// </summary>
	static KnightMesh()
	{
	    var model = GetModel();
	}

	public static KnightMesh GetInstance(string career, int level)
	{
	    return new KnightMesh(((GameObject)UnityEngine.Object.Instantiate(GetPrefab())).transform, new Model.Knight(career, level));
	}

    public static KnightMesh GetInstance(Model.Knight knight)
    {
        return new KnightMesh(((GameObject)UnityEngine.Object.Instantiate(GetPrefab())).transform, knight);
	}

	public static KnightMesh GetInstance(Model.Knight knight, Model.Armor armor)
	{
        return new KnightMesh(((GameObject)UnityEngine.Object.Instantiate(GetPrefab())).transform, knight);
    }

	public ArmorMesh[] GetMeshes(Model.Armor.Type armor)
	{
		return this.armorMeshes[armor].ToArray();
	}

	public Transform GetTransform(Model.Armor.Type armor)
	{
		return this.armorMeshes[armor][0].transform;
	}

	public Transform GetBodyTransform(BodyType type)
	{
		return this.bodyMeshes[type][0].transform;
	}

    /// <summary>
    /// Defaults lazily to the knight's career name. Assigning null makes the next read fall back to
    /// that name again.
    /// </summary>
    public String HorseCareer
    {
        get
        {
            if (currentHorseCareer == null)
                currentHorseCareer = knight.career.name;
            return currentHorseCareer;
        }
        set
        {
            currentHorseCareer = value;
        }
    }

    /// <summary>
    /// Indexes the knight's armor array by the enum's integer value.
    /// </summary>
    public String GetCareer(Model.Armor.Type type)
    {
        return knight.armors[(int)type].career;
    }

    /// <summary>
    /// Several meshes can share one armor type. Each list keeps them in GetComponentsInChildren
    /// order, and index 0 is the one GetTransform returns.
    /// </summary>
    protected void InitArmorTransforms()
	{
	    var armors = view.GetComponentsInChildren<ArmorMesh>();
	    foreach (var armor in armors)
	    {
            if (!armorMeshes.ContainsKey(armor.armorType))
                armorMeshes.Add(armor.armorType, new List<ArmorMesh>());
            armorMeshes[armor.armorType].Add(armor);
	    }
	}

	protected void InitBodyTransforms()
	{
	    var bodies = view.GetComponentsInChildren<BodyMesh>();
	    foreach (var body in bodies)
	    {
            if (!bodyMeshes.ContainsKey(body.type))
                bodyMeshes.Add(body.type, new List<BodyMesh>());
            bodyMeshes[body.type].Add(body);
	    }
	}

	/// <summary>
	/// Assumes eight armor slots and body types with integer values 0 to 3. A slot whose level is 0
	/// reaches its meshes as null.
	/// </summary>
	protected void SetMaterials()
	{
		for(int i = 0; i < 8; i++)
		{
            UpdateMaterial(knight.armors[i], knight.armors[i].level == 0);
		}

		for (int i = 0; i < 4; i++)
		{
		    UpdateMaterial((BodyType)i, knight);
		}
	}

    /// <summary>
    /// The head wears the helm only when helmOn is set and the helm slot's level is nonzero.
    /// </summary>
    public void UpdateHead(bool helmOn)
    {
        bodyMeshes[BodyType.Head][0].WearArmor(helmOn && (knight.armors[(int)Model.Armor.Type.Helm].level != 0));
    }

    /// <summary>
    /// Chest armor is also applied to the Arms meshes. The same armor object is retyped to Arms for
    /// the recursive call and then set back to Chest, so an Arms entry must exist.
    /// </summary>
    public void UpdateMaterial(Model.Armor armor, bool isDismaounted = false)
    {
        List<ArmorMesh> meshes = armorMeshes[armor.armorType];

        foreach (var mesh in meshes)
        {
            mesh.UpdateArmor(isDismaounted ? null : armor);
        }

        if (armor.armorType == Model.Armor.Type.Chest)
        {
            armor.armorType = Model.Armor.Type.Arms;
            UpdateMaterial(armor, isDismaounted);
            armor.armorType = Model.Armor.Type.Chest;
        }
    }

    public void UpdateMaterial(BodyType type, Model.Knight knight)
    {
        List<BodyMesh> meshes = bodyMeshes[type];
        foreach(var mesh in meshes)
        {
            mesh.UpdateBody(knight);
        }
    }

    public static GameObject GetPrefab()
    {
        return (GameObject)Resources.Load("Prefabs/Knights/commonModel/knight2");
    }

    /// <summary>
    /// Creates the template once at (1000, 1000, -10000) with StayAlive, then removes its body
    /// meshes and every object that carries Armor or Weapon components. Object.Destroy is deferred
    /// to the end of the frame. bodyMeshes is cleared, but armorMeshes keeps its entries, and
    /// GetTransform reads those later.
    /// </summary>
    private static KnightMesh GetModel()
    {
        if (meshInstance == null)
        {
            var model = (GameObject)UnityEngine.Object.Instantiate(GetPrefab());
            model.transform.position = new Vector3(1000f, 1000f, -10000f);
            model.AddComponent<StayAlive>();
            meshInstance = new KnightMesh(model.transform, new Model.Knight("normal", 1));
            foreach (var partType in meshInstance.bodyMeshes.Keys)
            {
                var meshes = meshInstance.bodyMeshes[partType].ToArray();
                for (int i = 0; i < meshes.Length; i++)
                {
                    UnityEngine.Object.Destroy(meshes[i].gameObject);
                }
            }
            meshInstance.bodyMeshes.Clear();
            var armorMeshes = meshInstance.view.GetComponentsInChildren<Armor>();
            foreach (var armorMesh in armorMeshes)
            {
                UnityEngine.Object.Destroy(armorMesh.gameObject);
            }
            var weapons = meshInstance.view.GetComponentsInChildren<Weapon>();
            foreach (var weapon in weapons)
            {
                UnityEngine.Object.Destroy(weapon.gameObject);
            }
        }
        return meshInstance;
    }

    /// <summary>
    /// Drops only the cached reference, so the next GetModel builds a fresh template.
    /// </summary>
    public static void ResetModel()
    {
        meshInstance = null;
    }

    /// <summary>
    /// Clones the template's first mesh for the armor's type, then removes nested body meshes and
    /// every nested ArmorMesh object except the clone's root, and dresses the root with the given
    /// armor. DestroyImmediate strips the clone fully before it is returned in the same frame.
    /// </summary>
    public static Transform CreateArmorModel(Model.Armor armor, Transform parent)
    {
        var prefab = GetModel().GetTransform(armor.armorType).gameObject;
        var createdArmor = (GameObject)UnityEngine.Object.Instantiate(prefab);

        var armorMeshes = createdArmor.GetComponentsInChildren<ArmorMesh>();

        var bodyMeshes = createdArmor.GetComponentsInChildren<BodyMesh>();
        if (bodyMeshes != null)
        {
            foreach (var bodyMesh in bodyMeshes)
            {
                UnityEngine.Object.DestroyImmediate(bodyMesh.gameObject);
            }
        }

        foreach (var armorMesh in armorMeshes)
        {
            // GetComponentsInChildren includes the root itself, and the root is the one kept.
            if (armorMesh.gameObject != createdArmor)
                UnityEngine.Object.DestroyImmediate(armorMesh.gameObject);
            else
                armorMesh.UpdateArmor(armor);
        }

        createdArmor.transform.parent = parent;

        return createdArmor.transform;
    }
}
