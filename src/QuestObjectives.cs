/// <summary>
/// Objective ids the battles report; the server matches them against its quests.
/// </summary>
public static class QuestObjectives
{
    /// <summary>
    /// Each value equals its constant's name, so the id sent reads the same as the code that
    /// reports it. updateObjective compares ids by exact string, so a change of spelling or case
    /// makes a different objective.
    /// </summary>
    public const string AsAlchemistWinCount = "AsAlchemistWinCount";
    public const string AsKnightWinCount = "AsKnightWinCount";
    public const string AsMechanicWinCount = "AsMechanicWinCount";
    public const string AsWarlockWinCount = "AsWarlockWinCount";
    public const string BattlePVPWithNPlusRounds = "BattlePVPWithNPlusRounds";
    public const string BattleWinAnyCount = "BattleWinAnyCount";
    public const string BattleWinWithHpPercentRemaining = "BattleWinWithHpPercentRemaining";
    public const string BattleWinWithNRounds = "BattleWinWithNRounds";
    public const string BattleWithNoDamageCount = "BattleWithNoDamageCount";
    /// <summary>
    /// BreakOpponentArmor and BreakOpponentArmorExceptShield are separate ids, each with its own
    /// entry in the checker's list.
    /// </summary>
    public const string BreakAnyArmorCount = "BreakAnyArmorCount";
    public const string BreakChestPvPCount = "BreakChestPvPCount";
    public const string BreakHelmCount = "BreakHelmCount";
    public const string BreakOpponentArmor = "BreakOpponentArmor";
    public const string BreakOpponentArmorExceptShield = "BreakOpponentArmorExceptShield";
    public const string BreakShieldCount = "BreakShieldCount";
    /// <summary>
    /// There is one id per named opponent, and each is counted apart from the others.
    /// </summary>
    public const string DefeatErdemusWithHpPercentRemaining = "DefeatErdemusWithHpPercentRemaining";
    public const string DefeatHaradWithHpPercentRemaining = "DefeatHaradWithHpPercentRemaining";
    public const string DefeatMordredWithHpPercentRemaining = "DefeatMordredWithHpPercentRemaining";
    public const string DefeatSirPlumeWithHpPercentRemaining = "DefeatSirPlumeWithHpPercentRemaining";
    /// <summary>
    /// FriendBreakHelm and FriendBreakHelmCount share a stem but are distinct ids, so reporting one
    /// adds nothing to the other.
    /// </summary>
    public const string FriendBreakHelm = "FriendBreakHelm";
    public const string FriendBreakHelmCount = "FriendBreakHelmCount";
    public const string KnightsPvPDefeatedCount = "KnightsPvPDefeatedCount";
    public const string LooseAllArmorWin = "LooseAllArmorWin";
    public const string MechanicsPvPDefeatedCount = "MechanicsPvPDefeatedCount";
    /// <summary>
    /// This id is kept exactly as spelled, capitals included, because the string is what gets
    /// matched.
    /// </summary>
    public const string NRoundsWIthNoDamage = "NRoundsWIthNoDamage";
    public const string SuccessStealCount = "SuccessStealCount";
    public const string WarlocksPvPDefeatedCount = "WarlocksPvPDefeatedCount";
    public const string WinBossWithNoMagic = "WinBossWithNoMagic";
}
