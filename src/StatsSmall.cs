/*
 * Sets the health, block, attack and crit labels inherited from Stats to a count, and removes a
 * stat's label object entirely once its count falls below one.
 */
using UnityEngine;

public class StatsSmall : Stats
{

    public int healthDestroyed {
        set { 
            Hp.Text = value.ToString();
            DestroyStat(Hp.gameObject, value);
        }
    }
    public int blockDestroyed {
        set { 
            Block.Text = value.ToString();
            DestroyStat(Block.gameObject, value);
        }
    }
    public int attackDestroyed {
        set { 
            Attack.Text = value.ToString();
            DestroyStat(Attack.gameObject, value);
        }
    }
    public int critDestroyed {
        set {
            Crit.Text = value.ToString();
            DestroyStat(Crit.gameObject, value);
        }
    }

    /// <summary>
    /// Zero and negative amounts destroy the object at once rather than at the end of the frame.
    /// </summary>
    public void DestroyStat(GameObject stat,int amount){
		if(amount<1){
			DestroyImmediate(stat);
		}
	}

}
