using UnityEngine;

namespace Model.Statistic
{
   public class SouvenirForWinsInARow : AchievementTournament
   {
      public SouvenirForWinsInARow(int tournament, int requiredAmount) : base(tournament, requiredAmount)
      {
      }
      
      public override void OnTournamentBattleFinished(BattleResults results)
      {
         if(results.IsLeftKnightWin())
         {
            amount++;
         }
         else if(!IsAchieved())
         {
            // Until the achievement is earned, any result other than a left knight win breaks the streak; counting restarts at
            // zero.
            amount = 0;
         }
      }
   }
}
