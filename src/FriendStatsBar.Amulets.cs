/*
 * Clears the old amulets, then hands back the coroutine that fills them.
 */
using System.Collections;

public partial class FriendStatsBar
{
	private IEnumerator ShowAmulets(Model.Opponent knight)
	{
		amulets.Clear();
		return ControlDialogRound.SetupAmulets(this, amulets, amuletPrefab, knight.amulets);
	}
}
