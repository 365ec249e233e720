/*
 * Places a tutorial hint bubble next to a target with an arrow pointing at it. SetText sizes the
 * tiled background around the text. SetupArrow then rotates the arrow, moves the bubble beside the
 * target along arrowDirection and puts the arrow on the bubble's edge facing the target.
 */
using UnityEngine;

public class ControlDialogHintTutorial : MonoBehaviour 
{
	public SpriteTiledCenter background;
	
	public SpriteLabel hint;
	public UIButtonCustom arrow;
	
	public GameObject target;
	
	public Model.DIRECTION_4 arrowDirection;
	
	/// <summary>
	/// One unit direction per arrowDirection value, indexed by its integer value, so the enum
	/// values must run from 0 to 3 in this row order.
	/// </summary>
	static Vector3[] multiply = new Vector3[] 
	{
		new Vector3(0, -1, 0), new Vector3(0, 1, 0), 
		new Vector3(-1, 0, 0), new Vector3(1, 0, 0)
	};
	
	public void Start()
	{
		arrow.gameObject.SetActiveRecursively(false);		
	}
	
	void rotateArrow()
	{
		arrow.gameObject.SetActiveRecursively(true);
		float angle = 90.0f;
		
		switch(arrowDirection) 
		{
			case Model.DIRECTION_4.top: 	angle =	 90; break;
			case Model.DIRECTION_4.bottom: 	angle = 270; break;
			case Model.DIRECTION_4.left: 	angle =   0; break;
			case Model.DIRECTION_4.right: 	angle = 180; break;
		}
		
		// After the shift, top maps to 0°, bottom to 180°, left to -90° and right to 90°.
		angle -= 90;
		
		arrow.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, angle));
	}
	
	void positionArrow()
	{
		Vector3 arrowPos = new Vector3(
			background.renderer.bounds.extents.x + arrow.renderer.bounds.extents.x - 8,
			background.renderer.bounds.extents.y + arrow.renderer.bounds.extents.x - 8,
		0);
		
		arrowPos.Scale(multiply[(int)arrowDirection]);
		
		arrow.transform.localPosition = -arrowPos + Vector3.back;
	}
	
	public void SetText(string text) 
	{ 				
		if(string.IsNullOrEmpty(text)) {
			hint.Text = string.Empty;
			return;
		}
		
		hint.Text = text;
		
		// limit width to 180
		hint.spriteText.maxWidth = 180f;
		
		Vector3 dim = hint.spriteText.BottomRight - hint.spriteText.TopLeft;
		// Padding is 60 and 45, so text measuring 150 by 30 gives a 210 by 75 background.
		background.width = Mathf.Abs((int)dim.x) + 60;
		background.height = Mathf.Abs((int)dim.y) + 45;
		background.Refresh();
	}
	
	public void SetupArrow(GameObject target)
	{
		rotateArrow();
		
		// rotateArrow has already shown the arrow, so it is hidden again when there is no target
		// or the target's renderer is disabled, and the bubble stays where it is.
		if(target == null || !target.renderer.enabled) {
			arrow.gameObject.SetActiveRecursively(false);
			return;
		}
		
		background.transform.position = new Vector3(target.transform.position.x, target.transform.position.y, background.transform.position.z);
		
		// Summing the three extents before scaling by the direction keeps the bubble, the arrow
		// and the target from overlapping.
		Vector3 offs = background.renderer.bounds.extents + arrow.renderer.bounds.extents + target.renderer.bounds.extents;
		offs.Scale(multiply[(int)arrowDirection]);
		background.transform.position += offs;
		
		positionArrow();
	}
}
