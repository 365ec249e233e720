/*
 * Scrolls the contents object horizontally, keeping its local x between minOffset and maxOffset.
 * Contents can jump to a position, animate toward positionToScroll in Update, or follow touches.
 * With paging on, a fast enough swipe on release moves one page. Without paging, a drag past a
 * small threshold moves the contents directly while scrollInertia keeps a running average of the
 * speed. needsToScroll is the shared switch: setting an animated target turns it on, and direct
 * placement or dragging turns it off.
 */
using UnityEngine;

public class ControlDialogScrollView : Control
{
	protected SmoothDampVector3 scroller = new SmoothDampVector3(0.1f);

    public bool userInteractionEnabled = true;
    public GameObject contents;
    public float minOffset;
    public float maxOffset;

	/// <summary>
	/// The animation target, always clamped to the bounds before it is stored.
	/// </summary>
	protected Vector3 positionToScroll;
	protected bool needsToScroll;
	
    /// <summary>
    /// A signed running average of horizontal drag speed, updated by UpdateScrollInertia.
    /// </summary>
    protected float scrollInertia;

    public bool pagingEnabled;
    /// <summary>
    /// The width of one page in local units; page n sits at x = -pageOffset * n.
    /// </summary>
    public float pageOffset;
    public float pageCount;

	[HideInInspector]
	protected Vector2 startPosition;
	public bool isDragging;

    /// <summary>
    /// The minimum swipe speed, in world units per second, that counts as a page swipe.
    /// </summary>
    private const float kMinDeltaForPaging = 0.5f;
    /// <summary>
    /// A drag starts only after the finger moves this many world units from where the touch began.
    /// </summary>
    private const float kMinDragOffset = 5f;
	
    /// <summary>
    /// The time of the previous touch event, from either overload, used for swipe speed.
    /// </summary>
    private float eventTime;

    /// <summary>
    /// Shifts minOffset by twice the amount the camera's half-width exceeds 240. For example,
    /// orthographicSize 160 and aspect 2 give a half-width of 320, which adds 160. This runs once,
    /// so the inspector value is the base.
    /// </summary>
    private void Awake()
    {
        Camera cam = Camera.mainCamera;
        float camWidth = cam.orthographicSize * cam.aspect;
        minOffset += (camWidth - 240f) * 2;
    }

    /// <summary>
    /// Clamps, places the contents at once and cancels any running animation.
    /// </summary>
    public void SetContentsOffset(Vector3 offset)
    {
        contents.transform.localPosition = FitPositionInBounds(offset);
        needsToScroll = false;
    }

    public void SetContentsOffsetAnimated(Vector3 offset)
    {
        positionToScroll = FitPositionInBounds(offset);
        needsToScroll = true;
    }

    /// <summary>
    /// Page 2 with pageOffset 300 targets x = -600, which is then clamped to the bounds.
    /// </summary>
    public void ScrollToPage(int page, bool animated)
    {
        Vector3 targetOffset = new Vector3(-pageOffset * page, 0, 0);
        if (!animated)
            SetContentsOffset(targetOffset);
        else
            SetContentsOffsetAnimated(targetOffset);
    }

    /// <summary>
    /// A positive offsetX moves the contents left.
    /// </summary>
    public void Scroll(float offsetX, bool animated)
    {
        Vector3 targetOffset = new Vector3(-offsetX, 0, 0);
        if (!animated)
            SetContentsOffset(targetOffset);
        else
            SetContentsOffsetAnimated(targetOffset);
    }

    private void Update()
    {
		if (needsToScroll)
		{
			// Each frame steps toward the target and clamps. When the squared distance drops below
			// 2, about 1.41 units, it snaps to the target and stops.
			contents.transform.localPosition = FitPositionInBounds(scroller.Move(contents.transform.localPosition, positionToScroll));
            if ((contents.transform.localPosition - positionToScroll).sqrMagnitude < 2.0f)
			{
				contents.transform.localPosition = positionToScroll;
				needsToScroll = false;
			}
		}
    }

    /// <summary>
    /// Does nothing when interaction is off, and leaves touches that land on a UIActionBtn alone.
    /// </summary>
    public override void OnTouchEvent(Touch touch, RaycastHit hit)
    {
        if (!userInteractionEnabled)
        {
            return;
        }
        
        UIActionBtn collidedWithButton = MouseInput.FindCollidedControl<UIActionBtn>(touch);
        if (collidedWithButton != null)
        {
            return;
        }

        // The current and previous touch positions are taken in world units from the ray origins.
        Vector2 currentPosition = Camera.main.ScreenPointToRay(touch.position).origin;
        Vector2 prevPosition = Camera.main.ScreenPointToRay(touch.position - touch.deltaPosition).origin;

        Vector2 eventDelta = currentPosition - prevPosition;
        float curTime = Time.time;
        float deltaTime = curTime - eventTime;
        eventTime = curTime;

        if (pagingEnabled)
        {
            // Paging reacts only on release, and not while an animation is running.
            if (needsToScroll || touch.phase != TouchPhase.Ended)
                return;

            // use swipe speed
            if (Mathf.Abs(eventDelta.x) / deltaTime > kMinDeltaForPaging)
            {
                // Rounds to the nearest page. With pageOffset 300, x = -420 gives 1.4 + 0.5, which
                // truncates to 1. x = -450 gives 2.
                int currentPage = (int)((-contents.transform.localPosition.x / pageOffset) + 0.5f);
                // A leftward swipe (negative delta) moves to the next page. Page indices stay
                // between 0 and pageCount - 1.
                if (eventDelta.x < 0 && currentPage < pageCount - 1)
                {
                    ScrollToPage(currentPage + 1, true);
                }
                else if (eventDelta.x > 0 && currentPage > 0)
                {
                    ScrollToPage(currentPage - 1, true);
                }
            }
        }
        else
        {
            // The velocity fed to the inertia here is halved.
            UpdateScrollInertia(eventDelta.x / (touch.deltaTime) / 2);

            if (touch.phase == TouchPhase.Began)
            {
                startPosition = currentPosition;
                isDragging = false;
            }
            else if (touch.phase == TouchPhase.Moved)
            {
                // if we're not dragging and don't have enough offset
                // don't drag at all
                if (!isDragging && Mathf.Abs(startPosition.x - currentPosition.x) < kMinDragOffset)
                {
                    return;
                }
				
				Vector3 localPosition = contents.transform.localPosition;
								
                // When the contents are outside the bounds, each move counts only a tenth as much.
                if (localPosition.x > maxOffset || localPosition.x < minOffset)
                    eventDelta.x *= 0.1f;

				float displacement = eventDelta.x;
				// In this overload the finger movement is multiplied by four before it is applied.
				displacement *= 4f;
				localPosition.x += displacement;

                contents.transform.localPosition = FitPositionInBounds(localPosition);
                needsToScroll = false;
                isDragging = true;
            }
            else if (touch.phase == TouchPhase.Ended)
            {
            }
        }
    }
    /// <summary>
    /// Follows the same outline as the Touch overload, with three differences. Inertia comes from
    /// the delta times the touch's timeDelta, movement is not multiplied, and release starts an
    /// animated fling.
    /// </summary>
    public override void OnTouchEvent(iPhoneTouch touch, RaycastHit hit)
    {
        if (!userInteractionEnabled)
        {
            return;
        }
        
        UIActionBtn collidedWithButton = MouseInput.FindCollidedControl<UIActionBtn>(touch);
        if (collidedWithButton != null)
        {
            return;
        }

		Vector2 currentPosition = Camera.main.ScreenPointToRay(touch.position).origin;
		Vector2 prevPosition = Camera.main.ScreenPointToRay(touch.position - touch.positionDelta).origin;

        Vector2 eventDelta = currentPosition - prevPosition;
        float curTime = Time.time;
        float deltaTime = curTime - eventTime;
        eventTime = curTime;

        if (pagingEnabled)
        {
            if (needsToScroll || touch.phase != iPhoneTouchPhase.Ended)
                return;

            // use swipe speed
            if (Mathf.Abs(eventDelta.x) / deltaTime > kMinDeltaForPaging)
            {
                int currentPage = (int)(-contents.transform.localPosition.x / pageOffset + 0.5f);
                if (eventDelta.x < 0  && currentPage < pageCount - 1)
                {
                    ScrollToPage(currentPage + 1, true);
                }
                else if (eventDelta.x > 0 && currentPage > 0)
                {
                    ScrollToPage(currentPage - 1, true);
                }
            }
        }
        else
        {

            UpdateScrollInertia(eventDelta.x * touch.timeDelta);

            if (touch.phase == iPhoneTouchPhase.Began)
            {
                startPosition = currentPosition;
                isDragging = false;
            }
            else if (touch.phase == iPhoneTouchPhase.Moved)
            {
                // if we're not dragging and don't have enough offset
                // don't drag at all
                if (!isDragging &&  Mathf.Abs(startPosition.x - currentPosition.x) < kMinDragOffset)
                {
                    return;
                }

                Vector3 localPosition = contents.transform.localPosition;
                if (localPosition.x > maxOffset || localPosition.x < minOffset)
                    eventDelta.x *= 0.1f;
                localPosition.x += eventDelta.x;
                contents.transform.localPosition = FitPositionInBounds(localPosition);
                needsToScroll = false;
                isDragging = true;

            }
            else if (touch.phase == iPhoneTouchPhase.Ended)
            {
                // Fling target is the current x plus inertia times 50, clamped to the bounds. An
                // inertia of 2 aims 100 units further.
                positionToScroll = FitPositionInBounds(contents.transform.localPosition + new Vector3(scrollInertia * 50, 0, 0));
                scrollInertia = 0;
                needsToScroll = true;
                isDragging = false;
            }
        }
    }

    /// <summary>
    /// Clamps only x; y and z pass through unchanged.
    /// </summary>
    private Vector3 FitPositionInBounds(Vector3 position)
    {
        if (position.x > maxOffset)
            position.x = maxOffset;
        else if (position.x < minOffset)
            position.x = minOffset;

        return position;
    }

    /// <summary>
    /// If the new value has the same sign as the current inertia, it blends them 98 to 2. For
    /// example, inertia 10 and new value 20 give 10.2. An opposite sign or a zero replaces the
    /// inertia outright, so -5 gives -5.
    /// </summary>
    private void UpdateScrollInertia(float deltaWithTime)
    {
        if (scrollInertia * deltaWithTime > 0f)
            scrollInertia = scrollInertia * .98f + deltaWithTime * .02f;
        else
            scrollInertia = deltaWithTime;
    }
}
