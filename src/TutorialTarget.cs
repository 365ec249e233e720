/*
 * Marks a UI element for a tutorial. SetTutorial links the owning TutorialBase and hooks the
 * element's input. It then draws a blinking frame, a light area, an optional pointing hand and,
 * when the tutorial blocks everything, four colliders around the element. The hooks are a
 * UIButton, a ControlTouch click, or drag and drop controls, and any of them marks the target
 * used, unhooks and destroys it. Update tears it down if the parent tutorial is gone or inactive.
 * Whether a key has been shown before is kept in the player's preferences.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class TutorialTarget : MonoBehaviour
{
    /// <summary>
    /// Edge length of each square blocking collider placed around the target.
    /// </summary>
    private const float blockSideSize = 1000f;
    public SpriteTiledCenter frame;
    public GameObject hand;
    public bool showHand;

    public Vector3 handPosition = Vector3.zero;
    public Vector3 handRotation = Vector3.zero;
    public TutorialTarget.HandDirection handDirection;
    public string tutorKey;
    private TutorialBase parentTutorial;
    private UIButton targetButton;
    private ControlTouch altButton;
    private ControlDroppable[] dropButton;
    private ControlDraggable[] dragButton;
    private bool isFrameShown;
    private bool isAlreadyUsed;
    /// <summary>
    /// Starts true, so a target with no hooked input reads as used. FindParent sets it false only
    /// when it hooks something.
    /// </summary>
    private bool isUsed = true;
    private GameObject lightArea;
    private List<GameObject> blocks = new List<GameObject>();
    /// <summary>
    /// Depth of the blocking colliders. ShowFrame replaces it with the hint frame's z plus 1 when a
    /// hint frame exists.
    /// </summary>
    private float blockZ = -50f;

    void Awake()
    {
        if (frame != null)
        {
            // Preassigned frame and hand stay hidden until ShowFrame turns them on.
            frame.gameObject.active = false;
        }
        if (hand != null)
        {
            hand.gameObject.active = false;
        }
    }

    void Update()
    {
        if (isFrameShown)
        {
            // Only checked once the frame is shown, so a target that was never set up is not
            // destroyed here.
            if (parentTutorial == null || !parentTutorial.gameObject.active)
            {
                DestroyAll();
            }
        }
    }

    /// <summary>
    /// Hooks are tried in order: a UIButton on this object, then on the parent, then a ControlTouch
    /// on the parent. Only if none of these exists are every droppable and draggable under the
    /// parent hooked. The ControlTouch subscription is to a static event on the class, not to the
    /// found instance.
    /// </summary>
    public void FindParent()
    {
        isUsed = true;
        targetButton = gameObject.GetComponent<UIButton>();
        if (targetButton == null)
        {
            targetButton = gameObject.transform.parent.GetComponent<UIButton>();
        }
        if (targetButton != null)
        {
            targetButton.AddInputDelegate(OnUsed);
            isUsed = false;
        }
        else
        {
            altButton = gameObject.transform.parent.GetComponent<ControlTouch>();
            if (altButton != null)  
            {
                ControlTouch.OnClickEvent += OnUsedAlt;
                isUsed = false;
            }
        }
        if (targetButton == null && altButton == null)
        {
            dropButton = gameObject.transform.parent.GetComponentsInChildren<ControlDroppable>();
            if (dropButton != null && dropButton.Length > 0){
                foreach (ControlDroppable droppable in dropButton)
                {
                    droppable.OnDragDropFinal += OnUsedByDrop;
                }
                isUsed = false;
            }
            dragButton = gameObject.transform.parent.GetComponentsInChildren<ControlDraggable>();
            if (dragButton != null && dragButton.Length > 0){
                foreach (ControlDraggable draggable in dragButton)
                {
                    draggable.OnDragDropFinal += OnUsedByDrag;
                }
                isUsed = false;
            }
        }
    }

    /// <summary>
    /// The parent is linked first because ShowFrame asks it for the hint frame and the blockAll
    /// flag.
    /// </summary>
    public void SetTutorial(TutorialBase parentTutorial)
    {
        this.parentTutorial = parentTutorial;
        FindParent();
        ShowFrame();
    }

    private void OnFrameFade()
    {
        // Loops a ping-pong fade between the current alpha and 0.3, half a second each way.
        iTween.FadeTo(frame.gameObject, iTween.Hash("alpha", 0.3f, "time", 0.5f, "oncompletetarget", gameObject, "looptype", iTween.LoopType.pingPong));
    }

    private void ShowFrame()
    {
        Vector3 pos = transform.position;
        Vector3 size = GetComponent<BoxCollider>().size;

        // The hint frame's z, when there is one, drives the depth of the hand (z+1), light area
        // (z+2) and blocks (z+1).
        ControlDialogHint hintFrame = parentTutorial.GetHintFrame();


        if (frame == null)
        {
            GameObject frameObject = (GameObject)Instantiate(Resources.Load("Gui/Controls/BlinkFrame"));
            frame = frameObject.GetComponent<SpriteTiledCenter>();
            Utils.SetParent(frame.transform, transform);
        }

        // The hand is created only once, and only when showHand is set; a preassigned hand skips
        // placement.
        if (hand == null && showHand)
        {
            hand = (GameObject)Instantiate(Resources.Load("Gui/Controls/TutorHand"));
            Utils.SetParent(hand.transform, transform);
            hand.active = true;


            // Half sizes place the hand beside the target. For UP, a target height of 100 and a
            // hand half-height of 20 put the hand at y -70 from the target. LEFT and RIGHT also
            // use the hand's y half-size because the hand is turned 90 degrees.
            Vector3 handSize = hand.renderer.bounds.size / 2f;
            Vector3 sizeHalf = size / 2f;
            switch (handDirection)
            {
                case HandDirection.UP:
                    hand.transform.position = transform.position + new Vector3(0, (-sizeHalf.y - handSize.y), -45);
                    break;
                case HandDirection.DOWN:
                    hand.transform.eulerAngles = new Vector3(0, 0, 180);
                    hand.transform.position = transform.position + new Vector3(0, (sizeHalf.y + handSize.y), -45);
                    break;
                case HandDirection.LEFT:
                    hand.transform.eulerAngles = new Vector3(0, 0, 90);
                    hand.transform.position = transform.position + new Vector3((-sizeHalf.x - handSize.y), 0, -45);
                    break;
                case HandDirection.RIGHT:
                    hand.transform.eulerAngles = new Vector3(0, 0, -90);
                    hand.transform.position = transform.position + new Vector3((sizeHalf.x + handSize.y), 0, -45);
                    break;
                case HandDirection.FREE:
                    hand.transform.eulerAngles = handRotation;
                    hand.transform.position = handPosition;
                    break;
            }
            // Overrides the z set per direction, using the hint frame's z plus 1, or -45 without a
            // hint frame.
            hand.transform.position = new Vector3(hand.transform.position.x, hand.transform.position.y, hintFrame != null ? hintFrame.transform.position.z + 1f : -45);
        }

        if (hand != null)
        {
            hand.gameObject.SetActiveRecursively(showHand);
        }

        // The first showing of this key records it in preferences; a later showing sets
        // isAlreadyUsed instead.
        if (!IsTutorTargetUsed(tutorKey))
        {
            SetTutorTargetUsed(tutorKey, true);
        }
        else
        {
            isAlreadyUsed = true;
        }

        isFrameShown = true;
        
        frame.gameObject.active = true;
        frame.transform.position = new Vector3(pos.x, pos.y, -50);

        // The frame size is the collider size truncated to int plus half the border. For example,
        // a height of 100.7 with topBorder 20 gives 110.
        frame.height = (int)size.y + frame.topBorder / 2;
        frame.width = (int)size.x + frame.rightBorder / 2;        
        frame.Refresh();

        // The light area is created once and reused when the target is shown again.
        if (lightArea == null)
        {
            lightArea = (GameObject)Instantiate(Resources.Load("Gui/Controls/LightArea"));
        Utils.SetParent(lightArea.transform, transform);
        }
        lightArea.active = true;
        // The light area depth is the hint frame's z plus 2, or -25 without one.
        lightArea.transform.position = new Vector3(pos.x, pos.y, hintFrame != null ? hintFrame.transform.position.z + 2f : -25);
        if (hintFrame != null)
        {
            blockZ = hintFrame.transform.position.z + 1f;
        }
        LightAreaSprite lightAreaSprite = lightArea.GetComponent<LightAreaSprite>();
        lightAreaSprite.height = (int)size.y + frame.topBorder / 2;
        lightAreaSprite.width = (int)size.x + frame.rightBorder / 2;
        lightAreaSprite.Refresh();


        // Blocking colliders are built only when the parent tutorial has blockAll set.
        if (parentTutorial != null)
        {
            if (parentTutorial.blockAll)
            {
                CreateBlocks();
            }
        }

        OnFrameFade();
        // Half a second later the hint frame's current z is reapplied to the light area, hand and
        // blocks.
        Invoke("UpdatePositions", 0.5f);
    }

    void UpdatePositions()
    {
        // Without a hint frame, the depths keep the values ShowFrame set.
        ControlDialogHint hintFrame = parentTutorial.GetHintFrame();
        if (hintFrame == null)
        {
            return;
        }
        if (lightArea != null)
        {
            lightArea.transform.position = new Vector3(lightArea.transform.position.x, lightArea.transform.position.y, hintFrame.transform.position.z + 2f);
        }
        if (hand != null)
        {
            hand.transform.position = new Vector3(hand.transform.position.x, hand.transform.position.y, hintFrame.transform.position.z + 1f);
        }
        for (int i = 0; i < blocks.Count; i++)
        {
            blocks[i].transform.position = new Vector3(blocks[i].transform.position.x, blocks[i].transform.position.y, hintFrame.transform.position.z + 1f);
        }
    }

    public void HideFrame()
    {
        // Needs lightArea and frame to exist, that is, ShowFrame must have run.
        lightArea.active = false;
        frame.gameObject.active = false;
    }

    void OnUsed(ref POINTER_INFO ptr)
    {
        // Only a TAP marks the target used; any other pointer event sets isUsed back to false.
        isUsed = (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP);
        if (isUsed)
        {
            SetUsed();
        }
    }

    void OnUsedAlt()
    {
        SetUsed();
    }

    void OnUsedByDrop()
    {
        SetUsed();
    }

    void OnUsedByDrag()
    {
        SetUsed();        
    }

    /// <summary>
    /// Unhooks the events, clears the parent tutorial's message, then destroys this object.
    /// </summary>
    void DestroyAll()
    {
        CleanAllEvents();
        if (parentTutorial != null)
        {
            parentTutorial.ShowMessage(string.Empty);
        }
        if (gameObject != null)
        {
            Destroy(gameObject);
        }
    }

    public void CleanAllEvents()
    {
        if (targetButton != null)
        {
            targetButton.RemoveInputDelegate(OnUsed);
        }
        if (dropButton != null)
        {
            foreach (ControlDroppable droppable in dropButton)
            {
                droppable.OnDragDropFinal -= OnUsedByDrop;
            }
        }               
        if (dragButton != null){
            foreach (ControlDraggable draggable in dragButton)
            {
                draggable.OnDragDropFinal -= OnUsedByDrag;
            }
        }
        if (altButton != null)
        {
            ControlTouch.OnClickEvent -= OnUsedAlt;
        }
    }

    /// <summary>
    /// Like DestroyAll but leaves the parent tutorial's message in place.
    /// </summary>
    public void Close()
    {
        isUsed = true;
        CleanAllEvents();
        if (gameObject != null)
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Marks the target used, then tears it down through DestroyAll, which also clears the tutorial
    /// message.
    /// </summary>
    public void SetUsed()
    {
        isUsed = true;
        CleanAllEvents();        
        DestroyAll();
    }    

    /// <summary>
    /// Casts a ray 100 units toward negative z from the target. The result is false only when the
    /// hit collider has a UIButton and is named FadeEffect; no hit gives true.
    /// </summary>
    public bool IsAvailable()
    {
        RaycastHit hit;
        if (Physics.Raycast(new Ray(transform.position, Vector3.back), out hit, 100f))
        {
            if (hit.collider != null)
            {
                return hit.collider.GetComponent<UIButton>() == null || hit.collider.gameObject.name != "FadeEffect";
            }
        }
        return true;
    }

    public bool IsUsed()
    {
        return isUsed;
    }

    private void ClearBlocks()
    {
        // Guards against a null list, so the loop below always has a list to read.
        if (blocks == null)
        {
            return;
        }
        for (int i = 0; i < blocks.Count; i++)
        {
            Destroy(blocks[i]);
        }
        blocks.Clear();
    }

    /// <summary>
    /// Builds four 1000-unit squares around the target. For a target 100 high at y 0, the top
    /// block's center is at y 550, so its lower edge meets the target's top at 50. The top and
    /// bottom blocks are centered at x 0 and the side blocks at y 0.
    /// </summary>
    private void CreateBlocks()
    {
        // Old blocks are destroyed first, so repeated calls do not stack colliders.
        ClearBlocks();
        Vector3 pos = transform.position;
        Vector3 size = gameObject.GetComponent<BoxCollider>().size;

        blocks.Add(CreateBlock(new Vector3(blockSideSize, blockSideSize, 1f), new Vector3(0, (blockSideSize + size.y) / 2f + pos.y, blockZ), "b_top"));
        blocks.Add(CreateBlock(new Vector3(blockSideSize, blockSideSize, 1f), new Vector3(0, -(size.y + blockSideSize) / 2f + pos.y, blockZ), "b_bottom"));
        blocks.Add(CreateBlock(new Vector3(blockSideSize, blockSideSize, 1f), new Vector3(-(size.x + blockSideSize) / 2f + pos.x, 0, blockZ), "b_left"));
        blocks.Add(CreateBlock(new Vector3(blockSideSize, blockSideSize, 1f), new Vector3((blockSideSize + size.x) / 2f + pos.x, 0, blockZ), "b_right"));
    }

    private GameObject CreateBlock(Vector3 size, Vector3 center, string caption = "block")
    {
        GameObject block = new GameObject(caption);
        Utils.SetParent(block.transform, transform);

        // The block object sits at x and y 0 with only the z set; the collider center carries the
        // x and y offset.
        block.transform.position = new Vector3(0, 0, center.z);
        BoxCollider blockCollider = block.AddComponent<BoxCollider>();
        blockCollider.size = size;
        blockCollider.center = new Vector3(center.x, center.y, 0);
        // Each block gets a Control component and the EZGui layer.
        block.AddComponent<Control>();
        block.layer = LayerMask.NameToLayer("EZGui");
        return block;
    }

    public enum HandDirection
    {
        UP,
        DOWN,
        LEFT,
        RIGHT,
        FREE
    }

    /// <summary>
    /// Reads the preference key "IsTutorTargetUsed_" plus key; a stored 1 means the key has been
    /// shown, and any other value means it has not.
    /// </summary>
    static public bool IsTutorTargetUsed(string key)
    {
        Preferences prefs = CD.player.personalSettings.GetPrefs();
        return prefs.GetInt("IsTutorTargetUsed_" + key) == 1;
    }

    static public void SetTutorTargetUsed(string key, bool used)
    {
        Preferences prefs = CD.player.personalSettings.GetPrefs();
        // Stores 1 or 0 and saves at once, so the flag is written out immediately.
        prefs.SetInt("IsTutorTargetUsed_" + key, used ? 1 : 0);
        prefs.Save();
    }
}
