/*
 * Cut scene over two images. Start fades the screen in and runs PlayAnimation2Pictures instead of
 * the base PlayAnimation. Both images load while the loading indicator shows, and the second is
 * hidden at once. The camera tours the first image with the first list, the pictures cross-fade,
 * and the camera tours the second with the second list. It then calls OnAnimationPlayed, which
 * raises OnBack. InitCameraTransitionList fills only the two private lists, not the base list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CutSceneDarkCitadelCameraAnimation : CutSceneCameraAnimation
{
    private CameraTransition[] cameraTransitionsList1;
    private CameraTransition[] cameraTransitionsList2;

    public Sprite sprite1;

    public Sprite sprite2;

    public Action onCloseAction;
    
    private string GetAnimationUrl1()
    {
        return CDNLoader.GetCut2ImageUrl();
    }

    private string GetAnimationUrl2()
    {
        return CDNLoader.GetCut3ImageUrl();
    }

    /// <summary>
    /// base.Awake already calls the overridden DefineInitCameraPosition and
    /// InitCameraTransitionList, so these steps run a second time with the same values.
    /// </summary>
    public override void Awake()
    {
        base.Awake();
        defaultCamera = GameObject.Find("/Camera/Main").camera;
        DefineInitCameraPosition();
        defaultCamera.transform.localPosition = initCameraPosition;
        setOrthSize(initOrthSize);
        InitCameraTransitionList();
    }

    public override void Start()
    {
        CameraFade.Instance.FadeInTime(fadeInTime, () =>
        {
            StartCoroutine(PlayAnimation2Pictures());
        });
    }

    public IEnumerator PlayAnimation2Pictures()
    {
        loading.SetActive(true);
        sprite1.xy_width = 0f;
        sprite2.xy_width = 0f;
        yield return StartCoroutine(Utils.UpdateSprite(sprite1, GetAnimationUrl1()));
        yield return StartCoroutine(Utils.UpdateSprite(sprite2, GetAnimationUrl2()));
        // A zero-time fade to alpha 0 hides the second picture at once, so it can fade in later.
        iTween.FadeTo(sprite2.gameObject, iTween.Hash("alpha", 0, "time", 0f));
        loading.SetActive(false);

        // If either texture is missing, both URLs are logged and the scene ends without any camera
        // moves.
        if (sprite1.material.mainTexture == null || sprite2.material.mainTexture == null)
        {
            UnityEngine.Debug.LogError("can't load image " + GetAnimationUrl1() + GetAnimationUrl2());
            OnAnimationPlayed();
            yield break;
        }

        OnAnimationStarted();
        PlayMusic();

        // The size carries across both lists. It starts at 135, goes to 60 and then 100 in the
        // first list (4.5 s), then stays at 100 and goes to 70 in the second (5 s).
        float orthSizeOld = defaultCamera.orthographicSize;
        foreach (CameraTransition trans in cameraTransitionsList1)
        {
            iTween.MoveTo(defaultCamera.gameObject, iTween.Hash("position", trans.position, "time", trans.transTime, "easetype", trans.easeType));
            iTween.ValueTo(gameObject, iTween.Hash("from", orthSizeOld, "to", trans.orthSize, "time", trans.transTime,
                                                       "onUpdate", "setOrthSize", "easetype", trans.easeType));
            yield return new WaitForSeconds(trans.transTime);
            orthSizeOld = trans.orthSize;
        }
        // The first picture fades out over 0.5 s and the second fades in over the next 0.5 s. The
        // camera does not wait for this and starts the second list at once.
        iTween.FadeTo(sprite1.gameObject, iTween.Hash("alpha", 0, "time", 0.5f));
        iTween.FadeTo(sprite2.gameObject, iTween.Hash("alpha", 1, "time", 0.5f, "delay", 0.5f));
        foreach (CameraTransition trans in cameraTransitionsList2)
        {
            iTween.MoveTo(defaultCamera.gameObject, iTween.Hash("position", trans.position, "time", trans.transTime, "easetype", trans.easeType));
            iTween.ValueTo(gameObject, iTween.Hash("from", orthSizeOld, "to", trans.orthSize, "time", trans.transTime,
                                                       "onUpdate", "setOrthSize", "easetype", trans.easeType));
            yield return new WaitForSeconds(trans.transTime);
            orthSizeOld = trans.orthSize;
        }
        OnAnimationPlayed();

    }

    void ShowSecondPicture()
    {
        sprite2.gameObject.SetActive(true);
        iTween.FadeFrom(sprite2.gameObject, 0.0f, 0.3f);
    }

    /// <summary>
    /// The start size of 135 is where the first size tween begins.
    /// </summary>
    protected override void DefineInitCameraPosition() {
        initOrthSize = 135;
        initCameraPosition = new Vector3(0, 0, -50);
    }

    /// <summary>
    /// The first list shows the top of the first picture, zoomed in to 60, then pans down and
    /// widens to 100. The second list pans right at 100 and then returns to the top at 70.
    /// </summary>
    protected override void InitCameraTransitionList()
    {
        cameraTransitionsList1 = new CameraTransition[] {
            new CameraTransition {position = new Vector3(-20, 80, -50), orthSize = 60, transTime = 2.0f, easeType = iTween.EaseType.easeInSine},
            new CameraTransition {position = new Vector3(-20, -50, -50), orthSize = 100, transTime = 2.5f, easeType = iTween.EaseType.easeInSine}
        };

        cameraTransitionsList2 = new CameraTransition[] {
            new CameraTransition {position = new Vector3(60, -50, -50), orthSize = 100, transTime = 3f, easeType = iTween.EaseType.easeOutSine},
            new CameraTransition {position = new Vector3(-20, 80, -50), orthSize = 70, transTime = 2.0f, easeType = iTween.EaseType.easeOutSine},
        };
    }
}
