/// <summary>
/// Shop dialog whose Awake logs an error and then runs the base Awake.
/// </summary>
public class ControlDialogShops : ControlDialog
{
	public ControlDialogShops() : base() {}

	public override void Awake()
	{
		UnityEngine.Debug.LogError ("DEPRECATED!");
		base.Awake();
	}
}
