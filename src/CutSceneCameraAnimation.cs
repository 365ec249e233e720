/*
 * Plays one cut-scene image from CDNLoader while the camera stays at the center and zooms out from
 * 100 to 135 over 2 s, then to 155 over 5 s. When the animation ends it raises OnBack. A tap fades
 * the screen out over 2 s and then raises OnBack. Subclasses change the image and the transitions.
 */
using System;
using Model;
using UnityEngine;

public class CutSceneCameraAnimation : CameraAnimation
{
    public Action onCloseAction;

    public override string GetAnimationUrl() {
        return CDNLoader.GetCut0ImageUrl();
    }

    protected override void DefineInitCameraPosition() {
        initOrthSize = 100;
        initCameraPosition = new Vector3(0, 0, -50);
    }

    protected override void InitCameraTransitionList()
    {
        cameraTransitionsList = new CameraTransition[] {
            new CameraTransition {position = new Vector3(0, 0, -50), orthSize = 135, transTime = 2.0f, easeType = iTween.EaseType.easeInSine},
            
            new CameraTransition {position = new Vector3(0, 0, -50), orthSize = 155, transTime = 5, easeType = iTween.EaseType.easeOutSine}
        };
    }

    public override void CloseDialog()
    {
        base.CloseDialog();
        // onCloseAction is optional and runs after the base close.
        if (onCloseAction != null)
        {
            onCloseAction();
        }
    }

    protected override void OnAnimationPlayed() {
        RaiseEvent(this, "OnBack");
    }

    protected override void OnDialogCloseChild() {
    }

    public void OnCutSceneTap()
    {
        CameraFade.Instance.FadeOutTime(2.0f, () => {
            RaiseEvent(this, "OnBack");
        });
    }
}
