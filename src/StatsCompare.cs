/*
 * Shows stat changes as text with a "+×" prefix, paired with arrow buttons. Each setter writes the
 * absolute change and then calls SetArrow, which takes the direction from the sign. The button
 * states carry the direction, because the text never shows a sign.
 */
using UnityEngine;

public class StatsCompare : MonoBehaviour {
	public SpriteLabel Level;
	public SpriteLabel Attack;
	public SpriteLabel Block;

	public SpriteLabel Hp;
	public SpriteLabel Durability;
	public SpriteLabel Crit;
	
	public UIButton LevelUp;
	public UIButton AttackUp;
	public UIButton BlockUp;

	public UIButton HpUp;
	public UIButton DurabilityUp;
	public UIButton CritUp;
	
	public string colorAttack;
	public string colorArmor;
	public string colorHp;
	public string colorDurability;
	public string colorEndurance;
	public string colorCrit;
	
	/// <summary>
	/// Positive values give a NORMAL arrow and negative values a SELECTED arrow. Zero hides the
	/// arrow, disables it and clears the label.
	/// </summary>
	void SetArrow(SpriteLabel label, UIButton arrow, int val)
	{
		// The arrow is activated first, so a nonzero value shows it again after an earlier zero
		// hid it.
		arrow.gameObject.SetActiveRecursively(true);
		if(val == 0) {
			arrow.gameObject.SetActiveRecursively(false);
			// This overwrites the text the caller just wrote, so a zero change shows nothing
			// instead of "+×0".
			label.Text = string.Empty;
			arrow.SetControlState(UIButton.CONTROL_STATE.DISABLED);
		}
		else if(val > 0)
			arrow.SetControlState(UIButton.CONTROL_STATE.NORMAL);
		else
			arrow.SetControlState(UIButton.CONTROL_STATE.SELECTED);

	}
	
	
	public int level {
		set { 
		int levelChange = value;
			// The incoming value is replaced with 0, so the level label always ends up empty and
			// its arrow hidden.
			levelChange = 0;
			string prefix = "+×";
			Level.Text = prefix + levelChange.ToString(); 
			SetArrow(Level, LevelUp, levelChange);
		}
	}
	
	public int attack {
		set { 
			string prefix = "+×";
			// An attack change of -3 shows "+×3" with the arrow in the SELECTED state.
			Attack.Text = prefix + Mathf.Abs(value).ToString(); 
			SetArrow(Attack, AttackUp, value);
		}
	}
	
	public int block {
		set { 
			string prefix = "+×";
			Block.Text = prefix + Mathf.Abs(value).ToString(); 
			SetArrow(Block, BlockUp, value);
		}
	}

	public int hp {
	   set  { 
			string prefix = "+×";
	       Hp.Text = prefix + Mathf.Abs(value).ToString();
			SetArrow(Hp, HpUp, value);
		}
	}

	public int durability {
		set { 
			string prefix = "+×";
			Durability.Text = prefix + Mathf.Abs(value).ToString(); 
			SetArrow(Durability, DurabilityUp, value);
		}
	}
	
	public int crit {
		set { 
			string prefix = "+×";
			Crit.Text = prefix + Mathf.Abs(value).ToString(); 
			SetArrow(Crit, CritUp, value);
		}
	}	
}
