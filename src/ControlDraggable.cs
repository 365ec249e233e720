/*
 * Lets a control be dragged by touch, with matching overloads for Touch and iPhoneTouch. On Began
 * it records the start positions and scales up. On Moved it follows the finger and tracks the
 * ControlDroppable under it. On Ended it drops onto that target, goes back to a default holder if
 * it moved with no target, or springs back to its start if it never moved. Scale and position
 * changes are animated with iTween.
 */
using UnityEngine;

public class ControlDraggable : Control
{
	public delegate void onDragDrop();
	
	/// <summary>
	/// Raised after a drop on a target, both from OnTouchEvent and from OnDragDrop.
	/// </summary>
	public event onDragDrop OnDragDropFinal;
	
	/// <summary>
	/// Kept in screen space and projected again on every move, so a camera change during the drag
	/// is taken into account.
	/// </summary>
	protected Vector2 dragStartCursorPosition;
	protected Vector3 dragStartObjectPosition;
	
	protected ControlDroppable dragOver = null;
	
	protected bool isMoved = false;
	
	protected Vector3 normalScale = new Vector3(1 , 1 , 1);
	protected Vector3 dragScale = new Vector3(1.3f, 1.3f, 1.3f);
	/// <summary>
	/// Divisor that turns world drag distance into local units; it stays 1 until a drag starts
	/// under a parent whose X scale is above 1.
	/// </summary>
	private Vector3 Scale = new Vector3(1, 1, 1);
	
	/// <summary>
	/// Returns null here, which makes OnReset do nothing, so a drag that moved and ended with no
	/// target stays where it was left.
	/// </summary>
	protected virtual GameObject TryFindDefaultLocation(){
		return null;
	}
	
	protected bool isRemovable = true;
	
	public override void OnTouchEvent(Touch touch, RaycastHit hit){
		switch(touch.phase){
		case TouchPhase.Began:
            isMoved = false;
			Debug.Log("OnDragBegin");
			OnDragBegin(touch);
			break;
		case TouchPhase.Moved:
            isMoved = true;
            OnDrag(touch);
			break;
		case TouchPhase.Ended:
			// Ended picks one of three outcomes: drop on the current target, reset if moved with
			// no target, or spring back if not moved. Canceled and Stationary only log, so a
			// cancelled drag keeps its position and enlarged scale.
			if(dragOver){
				OnDrop(touch);
				dragOver = null;
				if(OnDragDropFinal != null){
					OnDragDropFinal();
				}
			} else if (isMoved){
				OnReset();
			} else {
				OnDragEnd(touch);	
			}
			
			break;
		case TouchPhase.Canceled:
			Debug.Log("OnDragCancelled");
			break;
		case TouchPhase.Stationary:
			Debug.Log("OnDragCancelled");
			break;
		}
	}
	
	public override void OnTouchEvent(iPhoneTouch touch, RaycastHit hit){
		switch(touch.phase){
		case iPhoneTouchPhase.Began:
            isMoved = false;
			Debug.Log("OnDragBegin");
			OnDragBegin(touch);
			break;
		case iPhoneTouchPhase.Moved:
            isMoved = true;
            OnDrag(touch);
			break;
		case iPhoneTouchPhase.Ended:
			if(dragOver){
				OnDrop(touch);
				dragOver = null;
				if(OnDragDropFinal != null){
					OnDragDropFinal();
				}
			} else if (isMoved){
				OnReset();
			} else {
				OnDragEnd(touch);	
			}
			
			break;
		case iPhoneTouchPhase.Canceled:
			Debug.Log("OnDragCancelled");
			break;
		case iPhoneTouchPhase.Stationary:
			Debug.Log("OnDragCancelled");
			break;
		}
	}
	
	public virtual void OnDragBegin(Touch touch){
		dragStartCursorPosition = touch.position;
		dragStartObjectPosition = transform.localPosition;
		
        // Moves Scale from the object's scale toward the parent's by 1/2.7. For example, object 1
        // and parent 3.7 give 1 + 2.7/2.7 = 2. If the parent is not scaled up, Scale keeps its
        // last value.
        if( transform.parent.localScale.x > 1.0f) {
			Scale = transform.localScale + (transform.parent.localScale - transform.localScale) / 2.7f;
		}
		AnimateScale(dragScale);
	}
	
	public virtual void OnDragBegin(iPhoneTouch touch){
		dragStartCursorPosition = touch.position;
		dragStartObjectPosition = transform.localPosition;
		
		if( transform.parent.localScale.x > 1.0f) {
			Scale = transform.localScale + (transform.parent.localScale - transform.localScale) / 2.7f;
		}
		
		AnimateScale(dragScale);
	}
	
	public virtual void OnDrag(Touch touch){
		// The offset is in world units; dividing by Scale gives local movement, so a world move of
		// 4 with Scale 2 moves 2 local units, and Z goes to -20 while dragging.
		var dragNowCursorPosition = Camera.main.ScreenPointToRay(touch.position).origin;
		var dragStartCursorWorldPosition = Camera.main.ScreenPointToRay(dragStartCursorPosition).origin;
		var dragChange = (Vector2)(dragNowCursorPosition - dragStartCursorWorldPosition);
		dragChange = new Vector2(dragChange.x/Scale.x, dragChange.y/Scale.y);
		transform.localPosition = dragStartObjectPosition + new Vector3(dragChange.x, dragChange.y, -20);
		
		// Whatever droppable is under the touch becomes the target; if there is none, the null
		// clears the current target.
		var control = MouseInput.FindCollidedControl<ControlDroppable>(touch);
		SetDragOverObject(control);
	}
	
	public virtual void OnDrag(iPhoneTouch touch){
		var dragNowCursorPosition = Camera.main.ScreenPointToRay(touch.position).origin;
		var dragStartCursorWorldPosition = Camera.main.ScreenPointToRay(dragStartCursorPosition).origin;
		var dragChange = (Vector2)(dragNowCursorPosition - dragStartCursorWorldPosition);
		dragChange = new Vector2(dragChange.x/Scale.x, dragChange.y/Scale.y);
		transform.localPosition = dragStartObjectPosition + new Vector3(dragChange.x, dragChange.y, -20);
		
		var control = MouseInput.FindCollidedControl<ControlDroppable>(touch);
		SetDragOverObject(control);
	}
	
	
	public override void OnLostFocus(){
		SetDragOverObject(null);
		// Clears the target and springs back using an empty Touch, whose fields OnDragEnd does not
		// read.
		OnDragEnd(default(Touch));
	}
	
	/// <summary>
	/// Ends the old target before beginning the new one and ignores a repeat of the same target, so
	/// each OnDragOverBegin gets exactly one OnDragOverEnd.
	/// </summary>
	protected void SetDragOverObject(ControlDroppable ctrl){
		
		if(ctrl == dragOver){
			return;	
		}
		if(dragOver){
			dragOver.OnDragOverEnd(this);
			dragOver = null;
		}
		if(ctrl){
			dragOver = ctrl;
			dragOver.OnDragOverBegin(this);
		}
	}
	
	public virtual void OnReset(){
		
		var defaultLocation = TryFindDefaultLocation();
        if(defaultLocation == null) {
            return;
        }
		Debug.Log("OnReset");
		AnimateScale(normalScale);
		transform.parent = defaultLocation.transform;
		// The parent is changed first, so the local move to (0,0,-10) ends at the holder's origin.
		MoveToHolder(gameObject, new Vector3(0,0,-10), true, 0.7f);
	}
	
	public virtual void OnDragEnd(Touch touch){
		Debug.Log("OnDragEnd");
        AnimateScale(normalScale);
		// Goes back to the start X and Y in the parent's local space, but at Z -10 rather than the
		// original Z.
		MoveToHolder(gameObject, new Vector3(dragStartObjectPosition.x, dragStartObjectPosition.y, -10), true, 0.5f);
		SetDragOverObject(null);
	}
	
	public virtual void OnDragEnd(iPhoneTouch touch){
		Debug.Log("OnDragEnd");
		AnimateScale(normalScale);
		MoveToHolder(gameObject, new Vector3(dragStartObjectPosition.x, dragStartObjectPosition.y,-10), true, 0.5f);
		SetDragOverObject(null);
	}
	
	public virtual void OnDragDrop(){
		if(OnDragDropFinal != null){
			OnDragDropFinal();
		}
	}
	
	public virtual void OnDrop(Touch touch){
		Debug.Log("OnDrop");
		AnimateScale(normalScale);
		// Moves in world space to the target's X and Y. This relies on dragOver still being set,
		// which OnTouchEvent ensures by clearing it only after this call.
		MoveToHolder(gameObject, new Vector3(dragOver.transform.position.x, dragOver.transform.position.y,-10),false, 0.5f);	
	}
	
	public virtual void OnDrop(iPhoneTouch touch){
		Debug.Log("OnDrop");
		AnimateScale(normalScale);
		MoveToHolder(gameObject, new Vector3(dragOver.transform.position.x, dragOver.transform.position.y,-10),false, 0.5f);	
	}
	
	/// <summary>
	/// local is passed to iTween as isLocal, choosing between parent space and world space for
	/// position.
	/// </summary>
	protected static void MoveToHolder(GameObject target, Vector3 position, bool local, float time = 0.5f){
		iTween.MoveTo(target, iTween.Hash(
			"time",time,
			"position", position,
			"isLocal", local
			));
	}
	
	protected virtual void AnimateScale(Vector3 scale){
		iTween.ScaleTo(gameObject, iTween.Hash(
			"time", 0.5f,
			"scale",scale,
			"isLocal", true
			));
	}
}
