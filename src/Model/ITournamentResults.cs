/*
 * Reads a finished tournament's outcome: its last battle, the winner, prizes, experience, gold
 * boost and title.
 */
namespace Model
{
	public interface ITournamentResults
	{
		BattleResults lastBattle { get; }
		bool IsLeftKnightWin();
		bool isAbilitiesUsed();
		Price GetPrize();
		Price GetBonusPrize();
		int GetExp();
		float GetGoldBoost();
		Title GetTitle();
	}
}
