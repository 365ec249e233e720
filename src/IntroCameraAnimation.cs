/*
 * Opening cinematic over the intro image. The camera starts at (-345, -36) with size 85 and plays
 * six steps. Whether the animation ends or the player skips, OnIntroComplete is raised only once.
 * Closing the dialog records in the player's personal settings that the intro was played.
 */
using UnityEngine;

public class IntroCameraAnimation : CameraAnimation {
    
    public override string GetAnimationUrl() {
        return CDNLoader.GetIntroImageUrl();
    }

    /// <summary>
    /// Set by whichever comes first, the natural end or a skip, so OnIntroComplete is never raised
    /// twice.
    /// </summary>
    bool introFinished;

    protected override void DefineInitCameraPosition() {
        initOrthSize = 85;
        initCameraPosition = new Vector3(-345, -36, -50);
    }

    protected override void InitCameraTransitionList()
    {
        // The six steps take 3.5, 1.0, 0.8, 0.7, 4.6 and 2.8 s, 13.4 s in all. The fifth step sets
        // no easeType, so it uses the enum's default value.
        cameraTransitionsList = new CameraTransition[] {
            new CameraTransition {position = new Vector3(-272, 0, -50), orthSize = 160, transTime = 3.5f, easeType = iTween.EaseType.easeInOutSine},
            
            new CameraTransition {position = new Vector3(-130, 19, -50), orthSize = 75, transTime = 1.0f, easeType = iTween.EaseType.easeOutSine},
            new CameraTransition {position = new Vector3(-127, 19, -50), orthSize = 75, transTime = 0.8f, easeType = iTween.EaseType.easeOutSine},
            
            new CameraTransition {position = new Vector3(250, 0, -50), orthSize = 120, transTime = 0.7f, easeType = iTween.EaseType.easeInOutExpo},
            new CameraTransition {position = new Vector3(250, 18, -50), orthSize = 90, transTime = 4.6f},  
            new CameraTransition {position = new Vector3(250, 18, -50), orthSize = 85, transTime = 2.8f, easeType = iTween.EaseType.easeOutSine}       
        };
    }

    protected override void OnAnimationPlayed()
    {
        if (introFinished)
        {
            return;
        }
        introFinished = true;
        RaiseEvent(this, "OnIntroComplete");
    }

    protected override void OnDialogCloseChild() {
        CD.player.personalSettings.SetIntroPlayed();
    }

    /// <summary>
    /// A skip does not stop the coroutine. When the tour later reaches OnAnimationPlayed, that call
    /// finds introFinished set and does nothing.
    /// </summary>
    public void OnIntroSkip(Control ctrl)
    {
        if (introFinished)
        {
            return;
        }
        introFinished = true;
        RaiseEvent(this, "OnIntroComplete");
    }


}
