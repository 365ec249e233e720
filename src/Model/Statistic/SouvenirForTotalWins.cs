/*
 * Counts tournament battles the left knight wins, adding one to the inherited amount for each win.
 */
using UnityEngine;

namespace Model.Statistic
{
   public class SouvenirForTotalWins : AchievementTournament
   {
      public SouvenirForTotalWins(int tournament, int requiredAmount) : base(tournament, requiredAmount)
      {
      }
      
      public override void OnTournamentBattleFinished(BattleResults results)
      {
         // Losses leave amount untouched, so wins keep adding up rather than resetting.
         if(results.IsLeftKnightWin())
         {
            amount++;
         }
      }
   }
}
