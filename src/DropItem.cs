/*
 * Toggles an object between a resting and a dropped position on tap. It moves by dropOffest, or
 * back by its negation, over one second. An optional handler is told by message when the move
 * starts (OnOpen/OnHide) and when it ends (DidOpen/DidHide).
 */
using UnityEngine;

/// <summary>
/// drop item helper component
/// </summary>
public class DropItem : MonoBehaviour
{
    public bool isDropped;
    public Vector2 dropOffest;
    public GameObject handler;

    void OnTap()
    {
        // An attached tween component means a move is still running, so taps are ignored until it
        // ends.
        if (this.GetComponent<iTween>() != null)
        {
            return;
        }
        Vector3 dropOffset = new Vector3(dropOffest.x, dropOffest.y);
        if (isDropped)
        {
            dropOffset = new Vector3(-dropOffest.x, -dropOffest.y);
        }

        iTween.MoveBy(this.gameObject, iTween.Hash("amount", dropOffset, "time", 1, "oncomplete", "OnComplete"));
        isDropped = !isDropped;
        if (handler != null)
        {
            handler.SendMessage(isDropped ? "OnOpen" : "OnHide", SendMessageOptions.DontRequireReceiver);
        }
    }

    void OnComplete()
    {
        if (handler != null)
        {
            handler.SendMessage(isDropped ? "DidOpen" : "DidHide", SendMessageOptions.DontRequireReceiver);
        }
    }
}
