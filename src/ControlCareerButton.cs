/*
 * Labels a career button and sets its shield texture. The title key drops any "_player" suffix, so
 * "normal_player" reads "knight__normal". Disabled buttons get a dimmed grey shield.
 */
using UnityEngine;

public class ControlCareerButton : UIButtonCustom {

	public GameObject shield;
	public SpriteLabel title;

	public void Init(string career, string shieldTexturePath)
	{
		title.Text = Locale.T("knight__" + career.Replace("_player", string.Empty));
		shield.renderer.material.SetTexture("_MainTex", (Texture)Resources.Load(shieldTexturePath));
		if (!controlIsEnabled)
		{
			shield.renderer.material.color = new Color(0.4f, 0.4f, 0.4f, 0.8f);
		}
	}
}
