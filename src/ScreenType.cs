/// <summary>
/// The top-level screens. The names are the data of the navigation items.
/// </summary>
public enum ScreenType
{
	none,
	menu,
	pve,
	pveTournament,
	pvp,
	friends,
	friendsInvite,
	profile,
	survival,
	quests,
	title,
	armorShop,
	amuletShop,
	magicShop
}
