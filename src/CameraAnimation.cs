/*
 * Base for a cinematic that moves and zooms the main camera over one downloaded image. Awake finds
 * the main camera and asks the subclass for a start position and orthographic size, which it
 * applies at once. It then asks the subclass for the transition list. Start fades the screen in
 * and then runs PlayAnimation. PlayAnimation shows the loading indicator while the image loads,
 * plays each transition in order, and ends with OnAnimationPlayed. Closing the dialog stops the
 * camera tweens and puts the camera back at the origin with size 160.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public abstract class CameraAnimation : ControlDialog {

    public AudioClip sceneMusic;
    /// <summary>
    /// One camera step: the position to move to, the orthographic size to reach, how long the step
    /// takes, and its easing.
    /// </summary>
    protected struct CameraTransition {
        public Vector3 position;
        public float orthSize;
        public float transTime;
        public iTween.EaseType easeType;
    }
    protected Camera defaultCamera;
    protected CameraTransition[] cameraTransitionsList;

    protected Vector3 initCameraPosition;
    protected float initOrthSize;
    protected Sprite sprite;

    public GameObject loading;

    public float fadeInTime = 2f;

    protected SmoothDampVector3 cameraDamp = new SmoothDampVector3(0.2f);

    protected abstract void InitCameraTransitionList();

    protected abstract void DefineInitCameraPosition();

    protected abstract void OnAnimationPlayed();

    protected abstract void OnDialogCloseChild();

    /// <summary>
    /// DefineInitCameraPosition must fill initCameraPosition and initOrthSize before the next two
    /// lines apply them.
    /// </summary>
    public override void Awake() {
        base.Awake();
        sprite = GetComponent<Sprite>();
        defaultCamera = GameObject.Find("/Camera/Main").camera;
        DefineInitCameraPosition();
        defaultCamera.transform.localPosition = initCameraPosition;
        setOrthSize(initOrthSize);
        InitCameraTransitionList();
    }

    public override void Start() {
        CameraFade.Instance.FadeInTime(fadeInTime, () => {
            StartCoroutine(PlayAnimation());
        });
    }

    public virtual string GetAnimationUrl() {
        return string.Empty;
    }

    public virtual void PlayMusic() {
        if (sceneMusic != null) {
            Music.Instance.Play(sceneMusic, false, 0F);
        }
    }

    void SetSprite(Sprite sprite, string res , string prefix) {

        Texture texture = (Texture2D)Resources.Load(prefix + res);
        if (texture == null) {
            Debug.LogError("texture is null");
            return;
        }
        // Instantiating the material gives this sprite its own copy, so the new texture does not
        // change other sprites that share the original material.
        sprite.material = (Material)Instantiate(sprite.material);
        sprite.material.mainTexture = texture;
        sprite.LateUpdate();
    }

    public IEnumerator PlayAnimation()
    {
        loading.SetActive(true);
        sprite.xy_width = 0f;
        yield return StartCoroutine(Utils.UpdateSprite(sprite, GetAnimationUrl()));
        loading.SetActive(false);

        // If the image did not load, the camera tour is skipped, but OnAnimationPlayed still runs
        // so the scene can end.
        if (sprite.material.mainTexture == null) {
            UnityEngine.Debug.LogError("can't load image " + GetAnimationUrl());
            OnAnimationPlayed();
            yield break;
        }

        OnAnimationStarted();
        PlayMusic();

        // Each size tween starts from the size the previous step ended at. With the intro steps
        // the size goes 85, 160, 75, 75, 120, 90, 85.
        float orthSizeOld = defaultCamera.orthographicSize;
        foreach (CameraTransition trans in cameraTransitionsList) {
            iTween.MoveTo(defaultCamera.gameObject, iTween.Hash("position", trans.position, "time", trans.transTime, "easetype", trans.easeType));
            // The tween calls setOrthSize by name on every update, so renaming that method breaks
            // the zoom.
            iTween.ValueTo(gameObject, iTween.Hash("from", orthSizeOld, "to", trans.orthSize, "time", trans.transTime,
                                                   "onUpdate", "setOrthSize", "easetype", trans.easeType));
            // Waiting the full step time means the next move and zoom start only after this one
            // ends.
            yield return new WaitForSeconds(trans.transTime);
            orthSizeOld = trans.orthSize;
        }
        OnAnimationPlayed();
    }

    protected virtual void OnAnimationStarted() {
    }

    protected override void OnDialogClose() {
        OnDialogCloseChild();

        // Stopping the camera tweens first keeps a running MoveTo from overwriting the reset
        // position below.
        iTween.Stop(defaultCamera.gameObject);
        base.OnDialogClose();
        setOrthSize(160);
        defaultCamera.transform.localPosition = new Vector3(0, 0, 0);
    }

    protected void setOrthSize(float size)
    {
        defaultCamera.orthographicSize = size;
    }

    /// <summary>
    /// Spins the loading indicator by lowering its z angle 90 degrees per second, in every frame,
    /// whether or not it is active.
    /// </summary>
    void Update()
    {
        Vector3 angles = loading.transform.localRotation.eulerAngles;
        loading.transform.localRotation = Quaternion.Euler(angles - Time.deltaTime * new Vector3(0, 0, 90f));
    }
}
