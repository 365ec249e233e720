/*
 * Only holds scene references to an XP label, its object and a Price; it has no behaviour.
 */
using UnityEngine;

public class PrizeFieldPVP : MonoBehaviour {
    public SpriteText xp;
    public Price price;
    public GameObject xpObj;
}
