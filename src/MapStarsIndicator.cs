/*
 * Setting stars shows only the object at index stars - 1 and hides the rest. A value of 0 or one
 * out of range hides them all.
 */
using UnityEngine;

public class MapStarsIndicator : MonoBehaviour
{
    public UIButtonCustom[] starsObjects;

    public int stars
    {
        get
        {
            return _stars;
        }
        set
        {
            _stars = value;
            for (int i = 0; i < starsObjects.Length; i ++)
            {
                starsObjects[i].gameObject.SetActiveRecursively(_stars == i+1);
            }
        }
    }

    private int _stars;
}
