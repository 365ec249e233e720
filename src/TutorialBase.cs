/*
 * Base class for tutorial dialogs. Start collects scene targets whose tutorKey appears in
 * tutorKeys, and subclasses then run their steps in order through Wizard. Each step shows a hint
 * through ShowMessage, which places it with SetHintPosition and records currentTarget, then waits
 * on a predicate polled by StartTutorPart or ShowFrame. The shared waitingForConfirmation flag,
 * together with startTime and delay, drives the default predicate, and OnHintClose clears it or
 * marks the target used. Showing an empty message marks every key as shown in preferences and
 * destroys the tutorial object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TutorialBase : ControlDialog
{
    protected float pause = 0.1f;
    public GameObject hand;
    public SpriteLabel tapToContinue;
    public GameObject countdown;
    public float delay = 4;
    public float animationDelay = 0.1f;
    public GUITexture frame;
    public bool isStaticPosition = true;
    /// <summary>
    /// The hint is placed here whenever isStaticPosition is true, and the x and y passed to
    /// SetHintPosition are then ignored.
    /// </summary>
    private Vector3 staticPos = new Vector3(0, -110, 0); //bottom bar
    public SpriteTiledCenter framePrefab;
    private SpriteTiledCenter frameTiled;
    protected ControlDialogFighters fighters;
    protected ControlDialogRound round;
    protected Vector3 defaultHandScale;
    protected bool waitingForConfirmation = false;
    protected float startTime = 0;
    public GameObject notificationObject;
    public bool blockAll = false;
    /// <summary>
    /// When true, the delay timeout never ends a wait, so only a hint close clears
    /// waitingForConfirmation. The value is also passed to each new hint.
    /// </summary>
    public bool skipByClick = false; //click anywhere allowed?
    public string[] tutorKeys; //messages of tutorial hints
    /// <summary>
    /// Keyed by tutorKey. It is filled once in Start and read by every step that looks up a target.
    /// </summary>
    protected Dictionary<string, TutorialTarget> targetObjects; //objects hinted
    protected TutorialTarget currentTarget;
    protected ControlDialogHint hint;

    public override void Start()
    {
        base.Start();
        fighters = transform.root.gameObject.GetComponentInChildren<ControlDialogFighters>();
        round = transform.root.gameObject.GetComponentInChildren<ControlDialogRound>();
        if (hand != null)
        {
            defaultHandScale = hand.transform.localScale;
            hand.SetActiveRecursively(false);
        }
        tapToContinue.Text = string.Empty;
        frame.gameObject.SetActiveRecursively(false);
        if (framePrefab != null)
        {
            frameTiled = (SpriteTiledCenter)Instantiate(framePrefab);
            Utils.SetParent(frameTiled.transform, transform);
            frameTiled.gameObject.active = false;
        }
        targetObjects = new Dictionary<string, TutorialTarget>();
        Object[] foundTargets = FindObjectsOfType(typeof(TutorialTarget));
        foreach (TutorialTarget foundTarget in foundTargets)
        {
            // With no keys nothing can match, so the scan stops and the dictionary stays empty.
            if (tutorKeys == null || tutorKeys.Length == 0) break;
            var target = foundTarget.GetComponent<TutorialTarget>();
            // Only the first target found for each key is kept; later duplicates are skipped.
            if (target != null &&
                System.Array.Exists(tutorKeys, x => x == target.tutorKey) &&
                !targetObjects.ContainsKey(target.tutorKey))
            {
                targetObjects.Add(target.tutorKey, target);
            }
        }
    }

    public ControlDialogHint GetHintFrame()
    {
        return hint;
    }

    /// <summary>
    /// Each step starts only after the previous step's coroutine has finished, so steps never
    /// overlap.
    /// </summary>
    protected IEnumerator Wizard(params TutorialWizard[] steps)
    {
        foreach (var step in steps)
        {
            yield return StartCoroutine(step());
        }
    }

    protected void HideFrame()
    {
        frame.gameObject.active = false;
        if (frameTiled != null) frameTiled.gameObject.active = false;
    }

    /// <summary>
    /// Frames the target's world position using its BoxCollider size, so the target must carry a
    /// BoxCollider. Without a predicate, the frame stays until the default confirmation wait ends.
    /// </summary>
    protected IEnumerator ShowFrame(string key, WaitingPredicate predicate = null)
    {
        if (!targetObjects.ContainsKey(key))
        {
            Debug.LogWarning("Tutorial base: Cant find tutorial key: " + key);
            yield break;
        }
        Vector3 pos = Vector3.zero;
        Vector3 size = Vector3.zero;
        if (targetObjects.ContainsKey(key))
        {
            TutorialTarget targetObject = targetObjects[key];
            pos = targetObject.transform.position;
            size = targetObject.gameObject.GetComponent<BoxCollider>().size;
        }
        if (predicate == null) yield return StartCoroutine(ShowFrame(pos.x, pos.y, size.x, size.y));
        else yield return StartCoroutine(ShowFrame(pos.x, pos.y, size.x, size.y, predicate));
    }

    protected IEnumerator ShowFrame(Rect r)
    {
        // Passes xMin and yMin as the x and y arguments.
        yield return StartCoroutine(ShowFrame(r.xMin, r.yMin, r.width, r.height));
    }

    /// <summary>
    /// Arms the default wait. It ends after delay seconds (4 by default) unless skipByClick is set,
    /// or when a hint close clears the flag.
    /// </summary>
    protected IEnumerator ShowFrame(float x, float y, float width, float height)
    {
        waitingForConfirmation = true;
        startTime = Time.time;
        yield return StartCoroutine(ShowFrame(x, y, width, height, () => IsWaitingForConfirmation()));
    }

    protected void SetHintPosition(int x, int y, string key)
    {
        Vector3 deltaPos = Vector3.zero;
        // A missing key leaves currentTarget unchanged and takes the offset from the origin.
        if (targetObjects.ContainsKey(key))
        {
            currentTarget = targetObjects[key];
            currentTarget.SetTutorial(this);
            deltaPos = targetObjects[key].gameObject.transform.position;
        }
        else
        {
            Debug.LogWarning("Tutorial base: Cant find tutorial key: " + key);
        }
        if (isStaticPosition)
        {
            hint.transform.localPosition = new Vector3(staticPos.x, staticPos.y, hint.transform.localPosition.z);
        }
        else
        {
            // Offsets are relative to the target: a target at (50, 20) with x 0 and y 100 puts the
            // hint at (50, 120).
            hint.transform.localPosition = new Vector3(x + deltaPos.x, y + deltaPos.y, hint.transform.localPosition.z);
        }
    }

    protected void ShowMessage(int x, int y, string key)
    {
        ShowMessage(key);
        SetHintPosition(x, y, key);
    }

    protected void ShowMessage(string key, int x, int y)
    {
        ShowMessage(key);
        SetHintPosition(x, y, key);
    }

    protected void ShowMessage(int x, int y, string key, System.Action postAction)
    {
        ShowMessage(key, postAction);
        SetHintPosition(x, y, key);
    }

    /// <summary>
    /// Any open hint is closed before a new one opens, so only the latest hint is kept in the hint
    /// field. An empty text ends the tutorial instead of opening a hint.
    /// </summary>
    public void ShowMessage(string text)
    {
        if (hint != null)
        {
            hint.transform.position = Vector3.zero;
            hint.CloseDialog();
            hint = null;
        }
        if (!string.IsNullOrEmpty(text))
        {
            hint = ControlDialogHint.ShowMessage(gameObject, text, skipByClick);
        }
        else
        {
            SetAllTutorialsShown();
        }
    }

    public void ShowMessage(string text, System.Action postAction)
    {
        if (hint != null)
        {
            hint.transform.position = Vector3.zero;
            hint.CloseDialog();
            hint = null;
        }
        hint = ControlDialogHint.ShowMessage(gameObject, text, postAction);
    }

    /// <summary>
    /// Marks every key as shown in preferences, so IsTutorialShown returns true afterwards, then
    /// destroys this object at once.
    /// </summary>
    private void SetAllTutorialsShown()
    {
        HideFrame();
        if (hand != null) hand.SetActiveRecursively(false);
        if (gameObject != null)
        {
            foreach (var key in tutorKeys)
            {
                SetTutorialShown(key, true);
            }
            DestroyImmediate(gameObject);
        }
    }

    /// <summary>
    /// For example, with startTime 10 and delay 4, the flag is cleared on the first call after time
    /// 14, unless skipByClick is set.
    /// </summary>
    protected bool IsWaitingForConfirmation()
    {
        if ((startTime + delay) < Time.time && !skipByClick)
        {
            waitingForConfirmation = false;
        }
        return waitingForConfirmation;
    }

    protected IEnumerator ShowFrame(float x, float y, float width, float height, WaitingPredicate predicate)
    {
        frame.gameObject.active = false;
        if (frameTiled != null) frameTiled.gameObject.active = true;
        Camera mainCamera = Camera.mainCamera;
        // Converts world units to pixels for an orthographic camera. A screen 768 pixels high with
        // orthographicSize 384 gives 1 pixel per unit, so a 200-wide frame at x 0 on a 1024-wide
        // screen starts at pixel 412.
        float unitPixelSize = Screen.height/(2*mainCamera.orthographicSize);
        Rect r = new Rect(Screen.width*0.5f + (x - width*0.5f)*unitPixelSize, Screen.height*0.5f + (y - height*0.5f)*unitPixelSize,
            width*unitPixelSize, height*unitPixelSize);
        frame.pixelInset = r;
        if (frameTiled != null)
        {
            frameTiled.transform.position = new Vector3(x, y, -30f);
            frameTiled.height = (int)height;
            frameTiled.width = (int)width;
            frameTiled.Refresh();
        }
        // Each pass fades the tiled frame to 0.3 alpha, and OnFrameFadeComplete brings it back to
        // 1, so it pulses once per second. The body runs before the predicate is checked, so the
        // frame shows for at least one second.
        do
        {
            if (frameTiled != null)
            {
                iTween.FadeTo(frameTiled.gameObject,
                              iTween.Hash("alpha", 0.3f,
                                          "time", animationDelay,
                                          "oncompletetarget", gameObject,
                                          "oncomplete", "OnFrameFadeComplete"
                                        ));
            }
            yield return new WaitForSeconds(1);
        }
        while (predicate());
    }

    void OnFrameFadeComplete()
    {
        if (frameTiled == null) return;
        iTween.FadeTo(frameTiled.gameObject, 1f, animationDelay);
    }

    /// <summary>
    /// Waits animationDelay seconds first, then keeps polling the predicate at that interval until
    /// it returns false.
    /// </summary>
    protected IEnumerator StartTutorPart(WaitingPredicate predicate)
    {
        do
        {
            yield return new WaitForSeconds(animationDelay);
        }
        while (predicate());
    }

    /// <summary>
    /// With skipByClick off, closing the hint marks the current target used, which ends the
    /// IsUsed-based waits. With it on, the hint and the target are closed instead.
    /// </summary>
    protected void OnHintClose()
    {
        if (IsWaitingForConfirmation())
        {
            waitingForConfirmation = false;
        }
        if (currentTarget != null)
        {
            if (!skipByClick)
            {
                currentTarget.SetUsed();
                currentTarget = null;
            }
            else
            {
                if (hint != null)
                    hint.CloseDialog();
                currentTarget.Close();
                currentTarget = null;
            }
        }
    }

    /// <summary>
    /// Stops the step coroutines so a disabled tutorial does not keep advancing.
    /// </summary>
    public void OnDisable()
    {
        base.OnDisable();
        StopAllCoroutines();
    }

    /// <summary>
    /// If a countdown prefab with an AnimatedTexture is set, it plays the countdown and waits its
    /// full length. It then starts the round and ends the tutorial by showing an empty message.
    /// </summary>
    protected virtual IEnumerator TutorialPart1Complete()
    {
        HideFrame();
        if (hand != null) hand.SetActiveRecursively(false);
        if (countdown != null)
        {
            GameObject countdownObject = (GameObject)Instantiate(countdown);
            Utils.SetParent(countdownObject.transform, transform);
            var texture = countdownObject.GetComponent<AnimatedTexture>();
            if (texture != null)
            {
                Destroy(countdownObject, texture.length);
                yield return new WaitForSeconds(texture.length);
            }
        }
        round.OnStartFightAfterTutorial();
        active = false;
        ShowMessage(string.Empty);
    }

    protected IEnumerator TutorialComplete()
    {
        ShowMessage(string.Empty);
        yield return 0;
    }

    /// <summary>
    /// The flag is stored as 1 or 0 under "IsTutorialShown_" plus the key, and saved at once.
    /// </summary>
    public void SetTutorialShown(string key, bool shown)
    {
        Preferences prefs = CD.player.personalSettings.GetPrefs();
        prefs.SetInt("IsTutorialShown_" + key, shown ? 1 : 0);
        prefs.Save();
    }

    /// <summary>
    /// True only when every key is stored as shown; an empty key array yields true.
    /// </summary>
    public bool IsTutorialShown()
    {
        foreach (var key in tutorKeys)
        {
            if (!IsTutorialShown(key))
                return false;
        }
        return true;
    }

    public static bool IsTutorialShown(string key)
    {
        Preferences prefs = CD.player.personalSettings.GetPrefs();
        return prefs.GetInt("IsTutorialShown_" + key) == 1;
    }

    public delegate IEnumerator TutorialWizard();

    public delegate bool WaitingPredicate();

    /// <summary>
    /// Without a predicate, the step waits for the default confirmation: either delay seconds pass
    /// or the hint closes.
    /// </summary>
    protected IEnumerator ShowTutorialIndexed(int index, int x, int y, WaitingPredicate predicate = null)
    {        
        if (predicate == null)
        {
            waitingForConfirmation = true;
            startTime = Time.time;
           predicate = () => IsWaitingForConfirmation();
        }
        ShowMessage(x, y, tutorKeys[index]);
        yield return StartCoroutine(StartTutorPart(predicate));
    }

    /// <summary>
    /// Works like ShowTutorialIndexed, except that the hint is also given postAction.
    /// </summary>
    protected IEnumerator ShowTutorialIndexedWithPostAction(int index, int x, int y, System.Action postAction, WaitingPredicate predicate = null)
    {        
        if (predicate == null)
        {
            waitingForConfirmation = true;
            startTime = Time.time;
            predicate = () => IsWaitingForConfirmation();
        }
        ShowMessage(x, y, tutorKeys[index], postAction);
        yield return StartCoroutine(StartTutorPart(predicate));
    }
}
