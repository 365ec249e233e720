/// <summary>
/// Which shop the top menu shows. The names are used as preference keys.
/// </summary>
public enum TopMenuMODE
{
	None,
	Armor,
	Buff,
	Gold,
	Health,
	Inventory,
	Magic,
	NoShops,
	Outside
}
