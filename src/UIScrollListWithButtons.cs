using UnityEngine;

/// <summary>
/// A scroll list whose items' buttons still take taps: each button of an added item gets a
/// ScrollButtonFixer.
/// </summary>
public class UIScrollListWithButtons : UIScrollList
{
	public new IUIListObject AddItem(GameObject itemGO)
	{
		IUIListObject item = base.AddItem(itemGO);
		foreach (UIButtonCustom button in itemGO.GetComponentsInChildren<UIButtonCustom>())
		{
			ScrollButtonFixer fixer = itemGO.AddComponent<ScrollButtonFixer>();
			fixer.button = button;
			fixer.item = (MonoBehaviour)item;
		}
		return item;
	}
}
