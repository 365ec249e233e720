/*
 * Shows stats as text with a "×" prefix. Each *Disabled property stores a flag and switches its
 * label's GameObject on or off recursively. Attack min and max are stored separately, and each
 * setter redraws from both stored values. SetActiveStates reapplies four of the stored flags by
 * assigning each property to itself.
 */
using UnityEngine;

public class Stats : MonoBehaviour {
	public bool shortFormat = false;
	
	public SpriteLabel Attack;
	public SpriteLabel Crit;
	public SpriteLabel Endurance;
	public SpriteLabel Block;
	
	public SpriteLabel Hp;
	public SpriteLabel Durability;
		
	
	/*
	 * 
	 * Getters and setters
	 */
	
	protected bool _healthDisabled;
	public bool healthDisabled {
		get { return _healthDisabled; }
		set {
			_healthDisabled = value;
			SetActiveState(Hp.gameObject, !_healthDisabled);
		}
	}
	
	protected bool _blockDisabled;
	public bool blockDisabled {
		get { return _blockDisabled; }
		set {
			_blockDisabled = value;
			SetActiveState(Block.gameObject, !_blockDisabled);
		}
	}
	
	protected bool _attackDisabled;
	public bool attackDisabled {
		get { return _attackDisabled; }
		set {
			_attackDisabled = value;
			SetActiveState(Attack.gameObject, !_attackDisabled);
		}
	}
	
	protected bool _durabilityDisabled;
	public bool durabilityDisabled {
		get { return _durabilityDisabled; }
		set {
			_durabilityDisabled = value;
			SetActiveState(Durability.gameObject, !_durabilityDisabled);
		}
	}
	
	
	protected bool _enduranceDisabled;
	public bool enduranceDisabled {
		get { return _enduranceDisabled; }
		set {
			_enduranceDisabled = value;
			SetActiveState(Endurance.gameObject, !_enduranceDisabled);
		}
	}
		
	protected bool _critDisabled;
	public bool critDisabled {
		// With no Crit label assigned, the getter reports disabled whatever was stored.
		get { if(Crit == null) return true; return _critDisabled; }
		set {
			// With no Crit label assigned, the setter forces the flag to true and skips
			// SetActiveState, which would otherwise read Crit.gameObject from a null reference.
			if(Crit == null) {
				_critDisabled = true;
				return;
			}
				
			_critDisabled = value;
			SetActiveState(Crit.gameObject, !_critDisabled);
		}
	}
	
	public void SetAttack(int min, int max)
	{
		string prefix = "×";
		string range = min.ToString() + "-" + max.ToString();
		
		if (shortFormat) {
			// Short format shows the integer mean, and integer division truncates it: min 3 and
			// max 6 give 9/2 = 4, so the text is "×4".
			Attack.Text = prefix + ((max + min)/2).ToString();
		} else {
			Attack.Text =  prefix + range;
		}
	}
	
	protected int _attackMin;
	public int attackMin {
		set {
			_attackMin = value;
			// Until attackMax is set, _attackMax is 0, so setting attackMin to 5 first shows
			// "×5-0".
			SetAttack(_attackMin, _attackMax);
		}
	}
	
	protected int _attackMax;
	public int attackMax {
		set {
			_attackMax = value;
			SetAttack(_attackMin, _attackMax);
		}
	}
	
	public int block { 
		set {
			string prefix = "×";
			Block.Text = prefix + value.ToString(); 
		}
	}

	public int hp {
	   set {
			string prefix = "×";
	       Hp.Text = prefix + value.ToString(); 
		}	
	}

	public int endurance {
		set {
			string prefix = "×";
			Endurance.Text = prefix + value.ToString();
		}
	}

	public int durability {
		set {
			string prefix = "×";
			Durability.Text = prefix + value.ToString(); 
		}
	}
	
	public int crit {
		set {
			string prefix = "×";
			Crit.Text = prefix + value.ToString(); 
		}
	}
	
	void Start()
	{
	}
	
	void SetActiveStates()
	{
		// Each self-assignment runs its setter again, which pushes the stored flag to its
		// GameObject. Endurance and durability are not part of this list.
		healthDisabled = healthDisabled;
		blockDisabled = blockDisabled;
		attackDisabled = attackDisabled;
		critDisabled = critDisabled;
	}
	
	void SetActiveState(GameObject target, bool active)
	{
		// SetActiveRecursively switches the target and all of its descendants.
		target.SetActiveRecursively(active);
	}
}
