/*
 * Empties the bar's amulets, then hands back the enumerator that sets them up from the knight's
 * amulets.
 */
using System.Collections;
using Model;

public partial class PlayerStatsBar
{
    IEnumerator ShowAmulets(Opponent knight)
    {
        amulets.Clear();
        return ControlDialogRound.SetupAmulets(this, amulets, amuletPrefab, knight.amulets);
    }
}
