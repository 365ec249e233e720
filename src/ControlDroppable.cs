/// <summary>
/// A drop target that turns a draggable's hover calls into events: OnDragOverBegin and
/// OnDragOverEnd raise the begin and end events, and OnDragDrop raises OnDragDropFinal; the control
/// argument is ignored.
/// </summary>
public class ControlDroppable : Control
{
	public delegate void onDragDrop();
	public event onDragDrop OnDragAndDropBegin;
	public event onDragDrop OnDragAndDropEnd;
	public event onDragDrop OnDragDropFinal;
	
	public virtual void OnDragOverBegin(ControlDraggable control){
		if(OnDragAndDropBegin != null){
			OnDragAndDropBegin();
		}
	}
	
	public virtual void OnDragOverEnd(ControlDraggable control){
		if(OnDragAndDropEnd != null){
			OnDragAndDropEnd();
		}
	}
	
	public virtual void OnDragDrop(){
		if(OnDragDropFinal != null){
			OnDragDropFinal();
		}
	}
}
