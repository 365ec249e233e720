/*
 * Adds nothing to ControlDialog; it exists only as a distinct dialog type.
 */
using UnityEngine;

public class ControlDialogBurstly : ControlDialog
{
}
