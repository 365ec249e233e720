/*
 * Builds request route names for the server by joining a fixed prefix with ids separated by
 * underscores; for example, getMatchMakeUrl(7, 42) gives matchMake_create_7_42.
 * BattleFinishResponse pairs round results with a player profile.
 */
using Model;


public class ServerGameMessages
{
    public class BattleFinishResponse
    {
        public RoundFinishResult results;
        public PlayerProfile playerProfile;
    }


    public static string getOfflineBattleUrl(long tournamentId, long opponentId)
    {
        return "offlineBattle_create_" + tournamentId + "_" + opponentId;
    }

    public static string getOfflineBattleResultsUrl()
    {
        return "offlineBattle_battleFinish";
    }

    public static string getBattleBaseUrl()
    {
        return "battle_";
    }

    public static string getOnlineBattleResultsUrl()
    {
        return "battle_battleFinish";
    }

    public static string getMatchMakeUrl(long memberNo, long friendMemberNo)
    {
        return "matchMake_create_" + memberNo + "_" + friendMemberNo;
    }

    public static string getMatchFindUrl(long memberNo)
    {
        return "matchFind_create_" + memberNo;
    }

    public static string getClientOnlineBattleUrl(long tournamentId)
    {
        return "clientOnlineBattle_create_" + tournamentId;
    }
}
