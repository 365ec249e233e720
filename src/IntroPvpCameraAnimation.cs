/*
 * PvP intro. outroText is hidden in Awake. The camera plays four steps and ends at the center
 * zoomed out to 250. Five seconds after the animation starts, the text fades in over 0.7 s. Music
 * is started with 5.5 as its third argument where the base passes 0. Whether the animation ends or
 * the player skips, OnIntroPvpComplete is raised once and the dialog closes itself. The test
 * harness's handler for that event clears its reference rather than destroying the dialog.
 */
using UnityEngine;

public class IntroPvpCameraAnimation : CameraAnimation
{
    public GameObject outroText;
    public override string GetAnimationUrl() {
        return CDNLoader.GetIntroPvpImageUrl();
    }

    bool introFinished;


    protected override void DefineInitCameraPosition() {
        initOrthSize = 80;
        initCameraPosition = new Vector3(-200, 50, -50);
    }

    public override void Awake()
    {
        base.Awake();
        Utils.SetAlpha(outroText, 0.0f, true);
        // The label's tint alpha is zeroed as well as the object alpha, so the text starts fully
        // invisible.
        outroText.GetComponent<SpriteLabel>().tintColor.a = 0f;
    }

    protected override void InitCameraTransitionList()
    {
        // The steps take 2, 0.3, 1.3 and 5 s. The last step starts at 3.6 s, so the text shown at
        // 5 s appears 1.4 s into the final zoom out.
        cameraTransitionsList = new CameraTransition[] {
            new CameraTransition {position = new Vector3(-200, 0, -50), orthSize = 160, transTime = 2f, easeType = iTween.EaseType.easeInOutSine},
            
            new CameraTransition {position = new Vector3(200, 0, -50), orthSize = 160, transTime = 0.3f, easeType = iTween.EaseType.easeInOutSine},
            
            new CameraTransition {position = new Vector3(200, 50, -50), orthSize = 80 , transTime = 1.3f, easeType = iTween.EaseType.easeInOutSine},
            
            new CameraTransition {position = new Vector3(0, 0, -50), orthSize = 250, transTime = 5, easeType = iTween.EaseType.easeOutSine}
        };
    }

    protected override void OnAnimationStarted() {
        // Invoke calls ShowText by name, so renaming that method stops the text from appearing.
        Invoke("ShowText", 5f);
    }

    public override void PlayMusic()
    {
        if (sceneMusic != null) {
            Music.Instance.Play(sceneMusic, false, 5.5f);
        }
    }

    protected override void OnAnimationPlayed()
    {
        if (introFinished)
        {
            return;
        }
        introFinished = true;
        RaiseEvent(this, "OnIntroPvpComplete");
        // Unlike the other cinematics, this one closes its own dialog right after raising the
        // event.
        CloseDialog();
    }

    protected override void OnDialogCloseChild() {
    }

    public void OnIntroSkip(Control ctrl)
    {
        if (introFinished)
        {
            return;
        }
        // Same guard as OnAnimationPlayed, so a skip and the natural end together still raise the
        // event and close the dialog only once.
        introFinished = true;
        RaiseEvent(this, "OnIntroPvpComplete");
        CloseDialog();
    }

    void ShowText() {
        if (outroText != null) {
            Utils.SetAlpha(outroText, 0.0f, true);
            outroText.GetComponent<SpriteText>().Hide(false);
            iTween.ColorTo(outroText, iTween.Hash("a", 1f, "time", 0.7f));
        }
    }

}
