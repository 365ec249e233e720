namespace Model
{
	/// <summary>
	/// Where a tutorial hint's arrow points. ControlDialogHintTutorial indexes by this order.
	/// </summary>
	public enum DIRECTION_4
	{
		top,
		bottom,
		left,
		right
	}
}
