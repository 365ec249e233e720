/*
 * Holds an armor type and, on Awake, takes its button from the parent object.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(UIButtonCustom))]
public class ControlArmorShopSelector : MonoBehaviour
{
	public Model.Armor.Type type;
	public UIButtonCustom button;
	
	public void Awake() {
		this.button = transform.parent.GetComponent<UIButtonCustom>();	
	}
}
