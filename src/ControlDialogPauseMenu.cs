/*
 * Slides the pause menu down from 320 units above its place over half a second, ignoring the time
 * scale so it still animates while the game is paused.
 */
using UnityEngine;

public class ControlDialogPauseMenu : ControlDialog
{
    public override void Start()
    {
        iTween.MoveFrom(gameObject,
            iTween.Hash(
                "time", 0.5f,
                "position", transform.localPosition + new Vector3(0, 320, 0),
                "isLocal", true,
                "ignoretimescale", true
            )
        );
    }
}
