using UnityEngine;

/// <summary>
/// A text label, whatever draws it (a class, not an interface, so that fields of this type are
/// serialized).
/// </summary>
public abstract class ISpriteLabel : MonoBehaviour
{
	public abstract string Text { get; set; }
}
