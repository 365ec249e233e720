/*
 * Shows how two sets of stats differ: each setter writes the size of a signed difference into its
 * label, and its sign picks which of that stat's two arrow buttons is enabled.
 */
using UnityEngine;

public class StatsCompareBetween : MonoBehaviour
{
    public SpriteLabel Attack;
    public SpriteLabel Block;
    public SpriteLabel Hp;
    public SpriteLabel Crit;
    public UIButton AttackUpLeft;
    public UIButton BlockUpLeft;
    public UIButton HpUpLeft;
    public UIButton CritUpLeft;
    public UIButton AttackUpRight;
    public UIButton BlockUpRight;
    public UIButton HpUpRight;
    public UIButton CritUpRight;

    /// <summary>
    /// Both arrows are shown first, so a stat that was zero last time appears again. Zero then
    /// hides both arrows, a positive value enables the left arrow and disables the right, and a
    /// negative value does the reverse.
    /// </summary>
    void SetArrow(UIButton arrowLeft, UIButton arrowRight, int val) {
        arrowLeft.gameObject.SetActive(true);
        arrowRight.gameObject.SetActive(true);
        if (val == 0) {
            arrowLeft.gameObject.SetActive(false);
            arrowRight.gameObject.SetActive(false);
        } else if (val > 0) {
            arrowLeft.SetControlState(UIButton.CONTROL_STATE.NORMAL);
            arrowRight.SetControlState(UIButton.CONTROL_STATE.DISABLED);
        } else {
            arrowLeft.SetControlState(UIButton.CONTROL_STATE.DISABLED);
            arrowRight.SetControlState(UIButton.CONTROL_STATE.NORMAL);
        }
    }

    public int attack {
        set {
            // Zero gives an empty label, and other values lose their sign because the arrows show
            // it instead: attack = -3 shows "3" with only the right arrow enabled.
            Attack.Text = "" + (value == 0 ? "" : Mathf.Abs(value).ToString());
            SetArrow(AttackUpLeft, AttackUpRight, value);
        }
    }
    public int block {
        set {
            Block.Text = "" + (value == 0 ? "" : Mathf.Abs(value).ToString());
            SetArrow(BlockUpLeft, BlockUpRight, value);
        }
    }
    public int hp {
        set {
            Hp.Text = "" + (value == 0 ? "" : Mathf.Abs(value).ToString());
            SetArrow(HpUpLeft, HpUpRight, value);
        }
    }
    public int crit {
        set {
            Crit.Text = "" + (value == 0 ? "" : Mathf.Abs(value).ToString());
            SetArrow(CritUpLeft, CritUpRight, value);
        }
    }
}
