/*
 * Achievements driven by tournament prize gold and by a one-off mail flag, including two whose id
 * name leaves out the goal.
 */
using Model.Statistic;
using Model;

namespace Model.Statistic
{
	public class KnightSquadron : AchievementNumerical
	{
		/// <summary>
		/// Holds the last instance constructed; MailSent works on that instance.
		/// </summary>
		private static KnightSquadron inst;
		public KnightSquadron() : base(1)
		{
			inst = this;
		}
		
		static public bool MailSent()
		{
			// Forces Achievement's static constructor to run, which creates an instance and so
			// sets inst before it is read.
			Achievement.LoadAchievements();
			if (!inst.IsAchieved())
			{
				inst.amount = 1;
				Achievement.ReportAll();
				// Returns true only on the call that first completes it; later calls return false.
				return true;
			}
			return false;
		}
		
		override public string GetIdName()
		{
			return this.GetType().Name;
		}
	}
	
	public class MoneyEarned : AchievementNumerical
	{
		public MoneyEarned(int amount) : base(amount)
		{
		}

		public override void OnBattleFinished(TournamentResultsBase results)
		{
			// Sums gold over all results, so a goal of 1000 is reached, for example, by four
			// prizes of 250.
			amount += results.GetPrize().gold;
		}
	}
	public class MoneyGotForABattle : AchievementNumerical
	{
		public MoneyGotForABattle(int amount) : base(amount)
		{
		}

		public override void OnBattleFinished(TournamentResultsBase results)
		{
			if (results.GetPrize().gold > amount)
			{
				amount = results.GetPrize().gold;
			}
		}
	}
	public class AllAbilities : AchievementNumerical
	{
		public AllAbilities() : base(16)
		{
		}

		override public string GetIdName()
		{
			return this.GetType().Name;
		}

		public override void OnBattleFinished(TournamentResultsBase results)
		{
			int unlockedCount = 0;
			if (unlockedCount > amount)
			{
				amount = unlockedCount;
			}
		}
	}
}
