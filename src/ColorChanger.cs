using UnityEngine;

/// <summary>
/// Tints its object's material with color when it starts; call Start again after changing color.
/// </summary>
public class ColorChanger : MonoBehaviour
{
	public Color color = Color.white;

	public void Start()
	{
		Utils.SetMaterialColor(gameObject, color);
	}
}
