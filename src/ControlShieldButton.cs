/*
 * Draws one rival shield in the tournament view: the battle price, a laurel tint by rival
 * position, a number or a "final" caption, and stars lit up to the earned count. Its fight button
 * raises the control's event. SetEnabled has to run before Init, because Init reads isEnabled to
 * show or hide the price; the tournament view calls them in that order.
 */
using UnityEngine;

using Model;

public class ControlShieldButton : Control
{
	public SpriteLabel title;
	public SpriteLabel titleNo;
	public SpriteLabel price;
	public UIButtonCustom[] stars;
	public UIButtonCustom background;
	
	public UIButtonCustom fighButton;
	bool isEnabled;
	
	public GameObject lavre;
	public Animation windAnimation;

	public void Init(Model.Knight knight, int stars, int rivalNo, int rivalsTotal, int price) {
		this.price.Text = price.ToString("N0");
		this.price.gameObject.SetActiveRecursively(isEnabled);
		// The tutorial target child is kept only on rival 1's shield, which is the index where the
		// tournament view forces the next-rival tutorial.
		if(rivalNo != 1) {
			TutorialTarget target = GetComponentInChildren<TutorialTarget>();
			if(target != null) {
				DestroyImmediate(target.gameObject);
			}
		}

		Color materialColor = new Color(1, 1, 1);
		
		// Rival 0, and any index above 4, keep the white tint set above.
		switch(rivalNo) {
			case 1: {					
				materialColor = new Color(1, 1, 0.9f);
				break;
			}
			case 2: {
				materialColor = new Color(1, 1, 0.7f);
				break;
			}
			case 3: {
				materialColor = new Color(1, 0.8f, 0.3f);
				break;
			}
			case 4: {
				materialColor = new Color(1, 1, 0);
				break;
			}
		}
		
		Utils.SetMaterialColor(lavre, materialColor, false);
		
		// Only the last rival's background is put in the disabled state.
		if(rivalNo == rivalsTotal - 1) {
			background.defaultControlState = UIButton.CONTROL_STATE.DISABLED;
			background.SetControlState(UIButton.CONTROL_STATE.DISABLED);
		}
		
		this.title.Text = Locale.T("tournament__title");
		if(rivalNo < rivalsTotal - 1)
			this.titleNo.Text = (rivalNo + 1).ToString();
		else {
			this.titleNo.Text = Locale.T("tournament__title_final");
		}
		
		// With stars 2 and three star buttons, the first two are normal and the third disabled;
		// the default state is set as well, so the look persists.
		for(int i = 0; i < this.stars.Length; i++) {
			if (i < stars) {
				this.stars[i].SetControlState(UIButton.CONTROL_STATE.NORMAL);
				this.stars[i].defaultControlState = UIButton.CONTROL_STATE.NORMAL;
			}
			else {
				this.stars[i].SetControlState(UIButton.CONTROL_STATE.DISABLED);
				this.stars[i].defaultControlState = UIButton.CONTROL_STATE.DISABLED;
			}
		}
	}
	
	void OnFight() {
		RaiseEvent();
	}
	
	public void SetEnabled(bool enable) {
		isEnabled = enable;
		fighButton.gameObject.SetActiveRecursively(enable);
	}
	
	public static Texture GetShieldTexture(Model.Knight knight) {
        var level = knight.knightLevel;
        var path = knight.career.name;
        // Appends a number from 1 to 4 that changes every five levels and wraps: levels 1 to 5
        // give 1, 6 to 10 give 2, and level 21 gives 1 again.
        path += ((level - 1) / 5) % 4 + 1;
        return (Texture)Resources.Load("Textures/Shields/" + path);
    }
}
