using UnityEngine;

/// <summary>
/// Something a layout places: its size, and the layout it is in.
/// </summary>
public interface ILayoutItem
{
	Vector3 size { get; }

	LayoutBase parentLayout { get; set; }
}
