using UnityEngine;

/// <summary>
/// The top bar of the shops: its tabs, title and money.
/// </summary>
public abstract class AbstractTopMenu : Control
{
	public abstract void Init(Transform parent, Transform eventHandler, TopMenuMODE mode, string title);

	public abstract void UpdateMoney();
}
