/*
 * Ending cinematic over the outro image. The camera stays centered and zooms from 100 to 135, then
 * to 155. outroMusic starts 2 s after Start, on its own timer separate from the screen fade.
 * OnOutroTap works in two stages. The first call, from a tap or from the end of the animation,
 * dims this object to alpha 0.3 and fades the text in over 0.7 s. The second call stops all
 * tweens, fades the screen out over 2 s, and then raises OnBack.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OutroCameraAnimation : CameraAnimation {

    public GameObject outroText;

    public AudioClip outroMusic;

    public override string GetAnimationUrl() {
        return CDNLoader.GetOutroImageUrl();
    }

    bool isTextShown;

    public override void Start()
    {
        // The text is hidden before base.Start begins the fade-in, so it never shows during the
        // fade.
        Utils.SetAlpha(outroText, 0.0f, true);
        outroText.GetComponent<SpriteLabel>().tintColor = new Color(1f, 1f, 1f, 0f);
        base.Start();
        StartCoroutine(startMusic());
    }

    IEnumerator startMusic() {
        yield return new WaitForSeconds(2);
        Music.Instance.Play(outroMusic, false, 0f);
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

    /// <summary>
    /// The natural end only reveals the text. Leaving the scene still needs another tap.
    /// </summary>
    protected override void OnAnimationPlayed() {
        OnOutroTap();
    }

    protected override void OnDialogCloseChild() {
    }

    public void OnOutroTap()
    {
        if (!isTextShown) {
            isTextShown = true;
            Utils.SetAlpha(outroText, 0.0f, true);
            outroText.GetComponent<SpriteText>().Hide(false);
            iTween.ColorTo(gameObject, iTween.Hash("a", 0.3f, "time", 0.7f));            
            iTween.ColorTo(outroText, iTween.Hash("a", 1f, "time", 0.7f));
        } else {
            // Called with no arguments, iTween.Stop stops every running tween, including the
            // camera moves and the text fade, before the screen fades out.
            iTween.Stop();
            CameraFade.Instance.FadeOutTime(2.0f, () => {
                RaiseEvent(this, "OnBack");
            });
        }
    }
}
