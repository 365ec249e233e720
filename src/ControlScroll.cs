/*
 * Scrolls a layer by touch within rectangular offset bounds, in one of two modes. With paging, a
 * fast enough release flips one page and Update animates to the target. Otherwise drags move the
 * layer directly and each touch sample goes into a 50-slot ring buffer. On release, the recent
 * samples give a velocity that Update turns into clamped momentum. Optional pinch scaling resizes
 * the layer and recomputes symmetric bounds from its renderer. The Touch and iPhoneTouch paths are
 * parallel copies sharing the same state, so a change to one usually needs the other.
 */
using UnityEngine;

/// <summary>
///  simple scroll layer.
/// Allows to drag small horizontal layer
/// </summary>
public class ControlScroll : Control
{
    #region public variables

    public Transform scrollLayer;
    public float minOffsetX;
    public float maxOffsetX;
    public float minOffsetY;
    public float maxOffsetY;
    public float coeff1 = 1.8f;
    public float coeff2 = 4.0f;
    public float timelen = 50;
    public bool userInteractionEnabled = true;
    #endregion

    #region Private variables

    /// <summary>
    /// Ring buffers of recent touch samples (x delta, y delta, time delta), written by CountData at
    /// _index and read backwards by TouchSpeed.
    /// </summary>
    private float[] deltas = new float[arraysize];
    private float[] xs = new float[arraysize];
    private float[] ys = new float[arraysize];
    protected SmoothFrictionVector3 scroller;
    private const int arraysize = 50;
    #endregion
    
    #region scale

    public bool scalable ;

    Vector3 startScrolLayerPosition;
    /// <summary>
    /// Current pinch scale, multiplied by each frame's finger-distance ratio.
    /// </summary>
    public float SCALE;
    #endregion

    #region paging

    protected Vector3 positionToScroll;
    /// <summary>
    /// needsToScroll means Update is moving the layer; scrollToTarget chooses between easing to
    /// positionToScroll and momentum from scroller.
    /// </summary>
    protected bool needsToScroll;
    private bool scrollToTarget;
    public bool pagingEnabled;
    public float pageOffset;
    public float pageCount;
    /// <summary>
    /// Release threshold for flipping a page, compared with the swipe speed, |delta.x| over the touch delta time.
    /// </summary>
    const float kMinDeltaForPaging = 0.5f;
    #endregion

    
    const float kMinDragOffset = 5;

    [HideInInspector]
    protected Vector2 startPosition;

    public bool isDragging;

    float startScaleDitance;

    /// <summary>
    /// Identifies the finger pair of an ongoing pinch; 0 means no pinch is in progress.
    /// </summary>
    int fingerHash = 0;
    
    float eventTime;
    private int _index = 0;


    void Start()
    {
        // Captured before any scaling, so ResetScrolLayerPosition returns to the laid-out
        // position.
        startScrolLayerPosition = scrollLayer.localPosition;
        scroller = new SmoothFrictionVector3(coeff1, coeff2);
        if (scalable)
        {
            OnScale();
        }
        ResetScroller();
    }

    /// <summary>
    /// Fits in boundaries.
    /// 
    //Override me! All after controls was load!
    /// </summary>
    public virtual void FitBoundaries()
    {
    }

    /// <summary>
    /// Resets the scrol layer position.
    /// </summary>
    public void ResetScrolLayerPosition()
    {
        scrollLayer.localPosition = startScrolLayerPosition;
    }

    /// <summary>
    /// Delete animation
    /// </summary>
    /// <param name="offset">Offset.</param>
    public void SetContentsOffset(Vector3 offset)
    {
        scrollLayer.localPosition = FitPositionInBounds(offset);
        // Clearing the flag stops any pending animation or momentum from overriding the new
        // position.
        needsToScroll = false;
    }

    /// <summary>
    /// Add animation
    /// </summary>
    /// <param name="offset">Offset.</param>
    public void SetContentsOffsetAnimated(Vector3 offset)
    {
        positionToScroll = FitPositionInBounds(offset);
        scrollToTarget = true;
        needsToScroll = true;
    }
    public void ScrollToPage(int page, bool animated)
    {
        // Content moves left to show later pages, so the offset is negative: page 2 with
        // pageOffset 320 gives x = -640, which is then clamped to the bounds.
        Vector3 offset = new Vector3(-pageOffset*page, 0, 0);
        if (!animated) SetContentsOffset(offset);
        else SetContentsOffsetAnimated(offset);
    }
    public void Scroll(float offsetX, bool animated)
    {
        Vector3 offset = new Vector3(-offsetX, 0, 0);
        if (!animated) SetContentsOffset(offset);
        else SetContentsOffsetAnimated(offset);
    }
    public void Scroll(Vector2 offsetXY, bool animated)
    {
        Vector3 offset = new Vector3(-offsetXY.x, -offsetXY.y, 0);
        if (!animated) SetContentsOffset(offset);
        else SetContentsOffsetAnimated(offset);
    }

    #region MonoBehaviour
    void Update()
    {
        if (scalable && Input.touchCount > 1)
        {
            Scale(Input.touches);
        }
        //Paging code
        if (needsToScroll)
        {
            if (scrollToTarget)
            {
                // Eases a fraction of the remaining distance each frame: with coeff2 4 at 60 fps
                // that is about 0.067 of the gap, and it snaps once the squared distance is below
                // 2.
                scrollLayer.localPosition = Vector3.Lerp(scrollLayer.localPosition, positionToScroll, Mathf.Clamp01(coeff2 * Time.deltaTime));
                if ((positionToScroll - scrollLayer.localPosition).sqrMagnitude < 2)
                {
                    scrollLayer.localPosition = positionToScroll;
                    needsToScroll = false;
                    scrollToTarget = false;
                }
            }
            else
            {
                // Momentum scroll moves by the scroller and stays clamped; it stops once squared
                // speed is under 2.
                scrollLayer.localPosition = FitPositionInBounds(scroller.Move(scrollLayer.localPosition));
                if (scroller.velocity.sqrMagnitude < 2)
                {
                    needsToScroll = false;
                    scroller.velocity = Vector3.zero;
                }
            }
        }
    }

    void Scale(Touch[] touches)
    {
        Touch touch1 = touches[0];
        Touch touch2 = touches[1];
        int id1 = touch1.fingerId;
        int id2 = touch2.fingerId;

        float distance = Vector2.Distance(touch1.position, touch2.position);
        float oldDistance;
        // A new pair of finger ids starts from the current distance, so the first frame does not
        // jump; e.g. ids 0 and 1 hash to 1.
        if (fingerHash != ((id1 << 16) + id2))
        {
            fingerHash = (id1 << 16) + id2;
            oldDistance = distance;
        }
        else
        {
            oldDistance = Vector2.Distance(touch1.position - touch1.deltaPosition, touch2.position - touch2.deltaPosition);
        }
        if (oldDistance != 0 && oldDistance != distance)
        {
            // Fingers moving from 160 to 200 apart give a ratio of 1.25, so SCALE 1 becomes 1.25
            // and the bounds are recomputed.
            float delta = distance/oldDistance;
            float oldScale = SCALE;
            SCALE *= delta;
            if (SCALE != oldScale)
            {
                scrollLayer.localScale = new Vector3(SCALE, SCALE, SCALE);
                OnScale();
            }
        }
        // Releasing either finger clears the pair, so the next pinch starts fresh.
        if (touch1.phase == TouchPhase.Ended || touch2.phase == TouchPhase.Ended)
        {
            fingerHash = 0;
        }
    }

	/// <summary>
	/// Same steps as the Touch version, for the iPhoneTouch input type.
	/// </summary>
	void Scale(iPhoneTouch[] touches)
	{
		iPhoneTouch touch1 = touches[0];
		iPhoneTouch touch2 = touches[1];
		int id1 = touch1.fingerId;
		int id2 = touch2.fingerId;
		
		float distance = Vector2.Distance(touch1.position, touch2.position);
		float oldDistance;
		if (fingerHash != ((id1 << 16) + id2))
		{
			fingerHash = (id1 << 16) + id2;
			oldDistance = distance;
		}
		else
		{
			oldDistance = Vector2.Distance(touch1.position - touch1.positionDelta, touch2.position - touch2.positionDelta);
		}
		if (oldDistance != 0 && oldDistance != distance)
		{
			float delta = distance/oldDistance;
			float oldScale = SCALE;
			SCALE *= delta;
			if (SCALE != oldScale)
			{
				scrollLayer.localScale = new Vector3(SCALE, SCALE, SCALE);
				OnScale();
			}
		}
		if (touch1.phase == iPhoneTouchPhase.Ended || touch2.phase == iPhoneTouchPhase.Ended)
		{
			fingerHash = 0;
		}
	}
    #endregion

    #region On Scale
    /// <summary>
    /// Ons the scale.
    /// </summary>
    void OnScale()
    {
        // Bounds are half the layer's rendered size minus a quarter of the screen, floored at 0
        // and mirrored: extents.x 600 on a 1024-wide screen gives offsets from -344 to 344.
        maxOffsetX = Mathf.Max(scrollLayer.renderer.bounds.extents.x - Screen.width / 4, 0);
        maxOffsetY = Mathf.Max(scrollLayer.renderer.bounds.extents.y - Screen.height / 4, 0);
        minOffsetX = -maxOffsetX;
        minOffsetY = -maxOffsetY;
    }
    #endregion
    #region Touch Events

    /// <summary>
    /// Ons the touch event.
    /// </summary>
    /// <param name='touch'>
    /// Touch.
    /// </param>
    /// <param name='hit'>
    /// Hit.
    /// </param>
    public override void OnTouchEvent(Touch touch, RaycastHit hit)
    {
        if (!userInteractionEnabled)
        {
            return;
        }

        // Positions are converted to world space through the main camera's ray origin, so delta is
        // in world units.
        Vector2 currentPosition = Camera.main.ScreenPointToRay(touch.position).origin;
        Vector2 prevPosition = Camera.main.ScreenPointToRay(touch.position - touch.deltaPosition).origin;
        Vector2 delta = currentPosition - prevPosition;
        float deltaTime = touch.deltaTime;

        eventTime = Time.time;

        if (pagingEnabled)
        {
            // Touches are ignored while a page animation is running.
            if (needsToScroll) return;
            if (touch.phase == TouchPhase.Ended)
            {
                // Only the final frame's speed decides the flip; a slow release leaves the page
                // where it is.
                if (Mathf.Abs(delta.x) / deltaTime > kMinDeltaForPaging)
                {
                    // Rounds the position to the nearest page: x = -700 with pageOffset 320 gives
                    // 2.19 + 0.5, truncated to 2. A left swipe (negative delta) then goes to page
                    // 3 if it exists.
                    int currentPage = (int)(-scrollLayer.localPosition.x / pageOffset + 0.5f);
                    if (delta.x < 0 && currentPage < pageCount - 1)
                    {
                        ScrollToPage(currentPage + 1, true);
                    }
                    else if (delta.x > 0 && currentPage > 0)
                    {
                        ScrollToPage(currentPage - 1, true);
                    }
                }
            }
        }
        else
        {
            // Every non-paging sample is recorded for TouchSpeed, including the first and the
            // last.
            CountData(delta, touch.deltaTime);
            if (touch.phase == TouchPhase.Began)
            {
                startPosition = currentPosition;
                isDragging = false;
                // A new touch clears old samples and stops any momentum.
                ResetScroller();    
            }
            if (touch.phase == TouchPhase.Moved)
            {
                // Dragging starts only after the touch moves kMinDragOffset horizontally from its
                // start; vertical movement alone does not count.
                if (!isDragging && Mathf.Abs(startPosition.x - currentPosition.x) < kMinDragOffset)
                {
                    return;
                }
                
                Vector3 scrollPos = scrollLayer.localPosition;

                // Movement slows to a tenth when the layer already sits outside the bounds, such
                // as after a pinch shrank them; the result is still clamped.
                if (scrollPos.x > maxOffsetX || scrollPos.x < minOffsetX)
                {
                    delta.x *= 0.1f;
                }
                scrollPos.x += delta.x;
                
                if (scrollPos.y > maxOffsetY || scrollPos.y < minOffsetY)
                {
                    delta.y *= 0.1f;
                }
                scrollPos.y += delta.y;
                
                scrollLayer.localPosition = FitPositionInBounds(scrollPos);
                needsToScroll = false;
                isDragging = true;
            }
            else if (touch.phase == TouchPhase.Ended)
            {
                scrollToTarget = false;
                needsToScroll = true;
                isDragging = false;
                // Hands the release velocity to scroller; Update then moves the layer each frame
                // until its squared speed falls below 2.
                scroller.velocity = TouchSpeed;
            }
        }
    }

	/// <summary>
	/// Same flow as the Touch overload, reading positionDelta and timeDelta.
	/// </summary>
	public override void OnTouchEvent (iPhoneTouch touch, RaycastHit hit)
	{
		if (!userInteractionEnabled)
		{
            return;
		}

		
		Vector2 currentPosition = Camera.main.ScreenPointToRay(touch.position).origin;
		Vector2 prevPosition = Camera.main.ScreenPointToRay(touch.position - touch.positionDelta).origin;
		Vector2 delta = currentPosition - prevPosition;
		float deltaTime = touch.timeDelta;
		
		eventTime = Time.time;
		
		if (pagingEnabled)
		{
			if (needsToScroll) return;
			if (touch.phase == iPhoneTouchPhase.Ended)
			{
				if (Mathf.Abs(delta.x) / deltaTime > kMinDeltaForPaging)
				{
					int currentPage = (int)(-scrollLayer.localPosition.x / pageOffset + 0.5f);
					if (delta.x < 0 && currentPage < pageCount - 1)
					{
						ScrollToPage(currentPage + 1, true);
					}
					else if (delta.x > 0 && currentPage > 0)
					{
						ScrollToPage(currentPage - 1, true);
					}
				}
			}
		}
		else
		{
			CountData(delta, touch.timeDelta);
			if (touch.phase == iPhoneTouchPhase.Began)
			{
				startPosition = currentPosition;
				isDragging = false;
				ResetScroller();    
			}
			if (touch.phase == iPhoneTouchPhase.Moved)
			{
				if (!isDragging && Mathf.Abs(startPosition.x - currentPosition.x) < kMinDragOffset)
				{
					return;
				}
				
				Vector3 scrollPos = scrollLayer.localPosition;
				
				if (scrollPos.x > maxOffsetX || scrollPos.x < minOffsetX)
				{
					delta.x *= 0.1f;
				}
				scrollPos.x += delta.x;
				
				if (scrollPos.y > maxOffsetY || scrollPos.y < minOffsetY)
				{
					delta.y *= 0.1f;
				}
				scrollPos.y += delta.y;
				
				scrollLayer.localPosition = FitPositionInBounds(scrollPos);
				needsToScroll = false;
				isDragging = true;
			}
			else if (touch.phase == iPhoneTouchPhase.Ended)
			{
				scrollToTarget = false;
				needsToScroll = true;
				isDragging = false;
				scroller.velocity = TouchSpeed;
			}
		}
	}
    #endregion
    
    /// <summary>
    /// Clamps x and y independently into the min/max offsets; z passes through unchanged.
    /// </summary>
    private Vector3 FitPositionInBounds(Vector3 position)
    {
        if (position.x > maxOffsetX)
        {
            position.x = maxOffsetX;
        }
        else if (position.x < minOffsetX)
        {
            position.x = minOffsetX;
        }

        if (position.y > maxOffsetY)
        {
            position.y = maxOffsetY;
        }
        else if (position.y < minOffsetY)
        {
            position.y = minOffsetY;
        }

        return position;
    }

    /// <summary>
    /// Counts the data.
    /// </summary>
    /// <param name='delta'>
    /// Delta.
    /// </param>
    /// <param name='time'>
    /// Time.
    /// </param>
    void CountData(Vector2 delta, float time)
    {
        // Writes the sample at _index and wraps after 50 slots, overwriting the oldest.
        xs[_index] = delta.x;
        ys[_index] = delta.y;
        deltas[_index] = time;
        _index++;
        if (_index >= arraysize) _index = 0;
    }

    /// <summary>
    /// Gets the touch speed.
    /// </summary>
    /// <value>
    /// The touch speed.
    /// </value>
    protected Vector2 TouchSpeed
    {
        get
        {
            float deltaTime = 0;
            float deltaX = 0;
            float deltaY = 0;
            Vector2 speed = Vector2.zero;
            
            int size = arraysize;
            int ind = _index;
            // Walks back through the buffer adding samples until their time reaches timelen
            // milliseconds (50 ms by default) or every slot has been read.
            while (size > 0 && deltaTime < timelen / 1000f)
            {
                deltaTime += deltas[_index];
                deltaX += xs[_index];
                deltaY += ys[_index];
                _index--;
                if (_index < 0)
                {
                    _index = 49;
                }
                size--;
            }
            speed = new Vector2(deltaX, deltaY);
            
            // Divides by the fixed window rather than the summed time: 16 units over four 16 ms
            // samples gives 16 / 0.05 = 320 units per second.
            return speed / (timelen / 1000f);
        }
    }

    private void ResetScroller()
    {
        // Fresh arrays zero every slot, so samples from an earlier gesture cannot feed the next
        // velocity.
        deltas = new float[arraysize];
        xs = new float[arraysize];
        ys = new float[arraysize];
        _index = 0;
        scroller.velocity = Vector3.zero;
    }
}
