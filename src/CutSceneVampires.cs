/*
 * Shows the cut 5 image. The camera starts at (-30, -55) with size 80 and runs four steps sized
 * 100, 60, 40 and 155, lasting 2.5, 0.8, 1.5 and 3 s (7.8 s total), and ends at the center.
 * Closing and tap behavior come from CutSceneCameraAnimation.
 */
using UnityEngine;


public class CutSceneVampires : CutSceneCameraAnimation
{
    public override string GetAnimationUrl() {
        return CDNLoader.GetCut5ImageUrl();
    }

    protected override void DefineInitCameraPosition() {
        initOrthSize = 80;
        initCameraPosition = new Vector3(-30, -55, -50);
    }

    protected override void InitCameraTransitionList()
    {
        cameraTransitionsList = new CameraTransition[] {
            new CameraTransition {position = new Vector3(-40f, -55, -50), orthSize = 100, transTime = 2.5f, easeType = iTween.EaseType.easeOutSine},
            new CameraTransition {position = new Vector3(-110, 90, -50), orthSize = 60, transTime = 0.8f, easeType = iTween.EaseType.easeOutSine},
            new CameraTransition {position = new Vector3(160, -95, -50), orthSize = 40, transTime = 1.5f, easeType = iTween.EaseType.easeInOutSine},
            new CameraTransition {position = new Vector3(0, 0, -50), orthSize = 155, transTime = 3, easeType = iTween.EaseType.easeInOutSine}
        };
    }
}
