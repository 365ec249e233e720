/*
 * Skins a career button: the material loaded from Materials/Knights/<name> goes on the pressed,
 * normal and disabled renderers.
 */
using UnityEngine;

public class ControlButtonCareer : ControlButtonDialogEvent
{
	public void Init(string name)
	{
		Material enabledMaterial = (Material)Resources.Load("Materials/Knights/" + name);
		Material disabledMaterial = (Material)Resources.Load("Materials/Knights/" + name);
		enabledPressed.renderer.material = enabledMaterial;
		enabledNormal.renderer.material = enabledMaterial;
		disabledNormal.renderer.material = disabledMaterial;
	}
}
