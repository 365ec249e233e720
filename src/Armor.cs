/*
 * Acts as an armor hit zone. On start it finds the nearest Knight up the parent chain and sets its
 * depth from the knight's facing. Trigger contacts are passed to a Weapon, and any contact that is
 * not a weapon, or that the weapon does not accept, stops colliding with this armor.
 */
using UnityEngine;

public class Armor : MonoBehaviour
{
    protected Knight knight;

    void Start()
    {
        for (Transform tr = transform; tr != null; tr = tr.parent)
        {
            knight = tr.GetComponent(typeof(Knight)) as Knight;
            if (knight != null)
            {
                break;
            }
        }

        if (knight != null)
        {
            // A positive knight x-scale z puts the armor at z -100; any other value puts it at
            // 100.
            transform.position = new Vector3(transform.position.x, transform.position.y,
                                 knight.transform.localScale.z > 0 ? -100 : 100);
        }
    }

    public void OnTriggerEnter(Collider other)
    {
        if (!enabled)
            return;
        Weapon w = other.gameObject.GetComponent(typeof(Weapon)) as Weapon;
        if (w == null || !w.Hit(this))
        {
            Physics.IgnoreCollision(this.collider, other);
        }
    }

    public Knight GetKnight()
    {
        return knight;
    }
}
