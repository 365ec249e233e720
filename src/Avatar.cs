/*
 * Tints and shakes the avatar's body-part meshes to show armor damage. Awake fills one MeshFilter
 * slot per armor type from the child named after that type, and each public method indexes that
 * slot by the armor type's integer value.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;
using Model;

public class Avatar : MonoBehaviour 
{
	public MeshFilter[] parts = new MeshFilter[8];
	
	void Awake () 
	{
		for(int i = 0; i < parts.Length; i++)
		{
			Model.Armor.Type type = (Model.Armor.Type)i;
			Transform t = transform.FindChild(type.ToString());
			if(t != null)
				parts[i] = t.GetComponent<MeshFilter>();
		}
	}
	
	public void ResetDamage(Model.Armor.Type armor)
	{	
		MeshFilter partMesh = parts[(int)armor];
		if(partMesh == null) return;		
		Utils.SetMaterialColor(partMesh.gameObject, Color.white, false);
	}
	
	public void SetDamageLevel(Model.Armor.Type armor, float val, bool armorBroken)
	{	
		MeshFilter partMesh = parts[(int)armor];
		if(partMesh == null) return;
		
		Color c;
		if (armorBroken)
		{
			c = Color.black;
		}
		else
		{
			// Zero damage gives plain white; otherwise val blends grey toward red, e.g. 0.5 gives
			// (0.75, 0.25, 0.25).
			c = val == 0 ? Color.white : Color.Lerp(Color.grey, Color.red, val);
		}
		Utils.SetMaterialColor(partMesh.gameObject, c, false);
		
		// The chest colour is copied onto the part at index 5 as well.
		if (armor == Model.Armor.Type.Chest)
		{
			partMesh = parts[5];
			Utils.SetMaterialColor(partMesh.gameObject, c, false);
		}
	}
	
	public void Shake(Model.Armor.Type armor)
	{
		MeshFilter partMesh = parts[(int)armor];
		if(partMesh == null) return;
		
		iTween.PunchScale(partMesh.gameObject, iTween.Hash("amount", new Vector3(1.1f, 1.1f, 1.1f), "time", 0.5f, "isLocal", true));
	}
}
