/*
 * Horse armor that also shows the emptyHorse object exactly when no armor is set, after the base
 * texture update.
 */
using UnityEngine;

public class ArmorMeshHorse : ArmorMesh
{
	public GameObject emptyHorse;	
	
	public override void UpdateArmor (Model.Armor armor)
	{
		base.UpdateArmor (armor);
        UpdateEmptyHorse();
	}

    private void UpdateEmptyHorse()
    {
        emptyHorse.SetActive(armor == null);
    }
}
