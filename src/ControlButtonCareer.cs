using UnityEngine;

public class ControlButtonCareer : ControlButtonDialogEvent
{
	public void Init(string name)
	{
		// Both materials load from the same path; disabled and enabled states look the same.
		Material mat = (Material)Resources.Load("Materials/Knights/" + name);
		Material mat2 = (Material)Resources.Load("Materials/Knights/" + name);
		enabledPressed.renderer.material = mat;
		enabledNormal.renderer.material = mat;
		disabledNormal.renderer.material = mat2;
	}
}
