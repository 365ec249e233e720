/*
 * Awake writes 0 through the write-only bonus setter. The setter does nothing unless children
 * named "(" and "val)" both exist. When they do, it hides the "icon" child recursively and writes
 * empty text to both labels.
 */
using UnityEngine;

public class StatBonus : MonoBehaviour {
	public int bonus {
		set {
			if(transform.Find("(") == null || transform.Find("val)") == null)
				return;
				
			
			
			var bracketLabel = transform.Find("(").GetComponent<SpriteLabel>();
			var valueLabel = transform.Find("val)").GetComponent<SpriteLabel>();
			var icon = transform.Find("icon").gameObject;
			icon.SetActiveRecursively(false);
			if( false && value != 0) {
				bracketLabel.Text = " (";
				// For a negative value the sign is left empty because ToString already includes
				// the minus.
				string sign = value > 0 ? "+" : "";
				valueLabel.Text = sign + value.ToString() + "%)";
			} else {
				bracketLabel.Text = string.Empty;
				valueLabel.Text = string.Empty;
			}
		}
	}
	
	void Awake()
	{
		bonus = 0;
	}
}
