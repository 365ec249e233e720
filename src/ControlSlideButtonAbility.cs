/*
 * Lets a finger slide across a row of child ability buttons, moving focus to whichever button it
 * is over. Start collects a ControlButtonAbility from each child. Each touch focuses the first
 * button it hits and then forwards the touch to the focused button.
 */
using UnityEngine;

public class ControlSlideButtonAbility : ControlButtonDialogEvent
{
    
    private ControlButtonAbility[] buttons;
    protected ControlButtonAbility _currentButton;
    /// <summary>
    /// Setting focus notifies the old button of lost focus and the new one of gained focus; null
    /// clears focus.
    /// </summary>
    protected ControlButtonAbility currentButton
    {
        get
        {
            return _currentButton;
        }
        set
        {
            if (_currentButton != null)
            {
                _currentButton.OnLostFocus();
            }
            _currentButton = value;
            if (value != null)
            {
                value.OnGotFocus();
            }
        }
    }
    
    public override void Start()
    {
        GetAbilityButtons();
    }

    private void GetAbilityButtons()
    {
        // A child without the component leaves a null entry.
        buttons = new ControlButtonAbility[transform.childCount];
        for (int i = 0; i < transform.childCount; i++)
        {
            buttons[i] = transform.GetChild(i).GetComponent<ControlButtonAbility>();
        }
    }

    public override void OnTouchEvent(Touch touch, RaycastHit hit)
    {
        foreach (var button in buttons)
        {
            RaycastHit buttonHit = new RaycastHit();
            if (MouseInput.FindControlHit(button, touch, out buttonHit))
            {
                if (currentButton != button)
                {
                    currentButton = button;
                }
                break;
            }
        }
        // Focus is kept when the touch leaves every button, so the last focused button still
        // receives the event.
        if (currentButton != null)
        {
            currentButton.OnTouchEvent(touch, hit);
        }
    }

    public override void OnTouchEvent(iPhoneTouch touch, RaycastHit hit)
    {
        foreach (var button in buttons)
        {
            RaycastHit buttonHit = new RaycastHit();
            if (MouseInput.FindControlHit(button, touch, out buttonHit))
            {
                if (currentButton != button)
                {
                    currentButton = button;
                }
                break;
            }
        }
        if (currentButton != null)
        {
            currentButton.OnTouchEvent(touch, hit);
        }
    }

}
