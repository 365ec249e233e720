using UnityEngine;

public class ControlDialogSelectorScroller : ControlDialog
{

    protected Vector2 firstTouch;
    private bool swipeHandled;

    public override void OnTouchEvent(Touch touch, RaycastHit hit)
    {
        if (touch.phase == TouchPhase.Began)
        {
            firstTouch = touch.position;
            swipeHandled = false;
        }
        else if (touch.phase == TouchPhase.Moved && !swipeHandled)
        {
            swipeHandled = true;
            // The first Moved event of a drag fires one tournament change; a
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
            swipeHandled = false;
        }
        else if (touch.phase == iPhoneTouchPhase.Moved && !swipeHandled)
        {
            swipeHandled = true;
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
