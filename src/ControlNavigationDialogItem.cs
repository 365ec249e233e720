/*
 * Hooks the navigator calls as a scene moves to front or back.
 */
using UnityEngine;

public class ControlNavigationDialogItem : ControlDialogSingleDialogController
{
    public virtual void BringToFront() {

    }

    public virtual void SendToBack() {

    }
}
