using UnityEngine;

public class ControlDialogSelectorScroller : ControlDialog
{

    protected Vector2 firstTouch;

    public override void OnTouchEvent(Touch touch, RaycastHit hit)
    {
        if (touch.phase == TouchPhase.Began)
        {
            firstTouch = touch.position;
        }
        else if (touch.phase == TouchPhase.Moved)
        {
            // Any Moved event fires a tournament change, so one drag can raise several events; a
            // rightward drag from the start point goes to the previous tournament, anything else
            // to the next.
            if (firstTouch.x < touch.position.x)
            {
                RaiseEvent(this, "OnPrevTournament");
            }
            else
            {
                RaiseEvent(this, "OnNextTournament");
            }
        }
    }

    /// <summary>
    /// Same swipe handling as the Touch overload, for the iPhoneTouch input type.
    /// </summary>
    public override void OnTouchEvent(iPhoneTouch touch, RaycastHit hit)
    {
        if (touch.phase == iPhoneTouchPhase.Began)
        {
            firstTouch = touch.position;
        }
        else if (touch.phase == iPhoneTouchPhase.Moved)
        {
            if (firstTouch.x < touch.position.x)
            {
                RaiseEvent(this, "OnPrevTournament");
            }
            else
            {
                RaiseEvent(this, "OnNextTournament");
            }
        }
    }
}
