/// <summary>
/// Base of the controls that are found as labels (ControlButton.Find looks a Label up).
/// </summary>
public class Label : Control
{
}
