/*
 * Matches a code string against a fixed set of reward codes and applies the matching reward to the
 * player's personal settings. It saves and returns true on a match, and returns false for any
 * other string.
 */
using Model;
using UnityEngine;

public class Cheats {
    public static bool EnterCheatCode(string code) {
        // Logged on every call before matching, so unknown codes also produce this error.
        Debug.LogError("Deprecated!");
        Player player = CD.player.personalSettings;
        switch (code) {
            case "!WUHealth5":
                player.AddHealthBottle(5);
                break;
            case "!WUHealth20":
                player.AddHealthBottle(20);
                break;
            case "!WUMillion":
                player.AddGold(1000000);
                break;
            case "!WUBillion":
                player.AddGold(1000000000);
                break;
            case "!WUWin20":
                // WinTournament is given the new total, the current count plus 20, not an
                // increment.
                player.WinTournament(player.GetWonTournament() + 20);
                break;
            case "!WUSurv20":
                player.SetTournamentSurvival(player.GetTournamentSurvival() + 20);
                break;
            default:
                return false;
        }
        // Reached only for a recognised code, because unknown codes return false above without
        // saving.
        player.Save();
        return true;
    }
}
