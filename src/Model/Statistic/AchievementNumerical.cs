/*
 * Goal-counting base shared by most achievements: progress is an int compared against a required
 * amount and stored under the achievement's save node.
 */
using Model.Statistic;

namespace Model.Statistic
{
	public class AchievementNumerical : Achievement
	{
		protected int reportedAmount = 0;
		/// <summary>
		/// Save never writes this field and Load never reads it, so it starts at 0 in each session.
		/// </summary>
		protected int reportedAmountKiip = 0;
		protected int amount = 0;
		protected int requiredAmount = 0;
		
		public AchievementNumerical(int reqiredAmount)
		{
			this.requiredAmount = reqiredAmount;
		}
	
		public override bool IsAchieved()
		{
			return amount >= requiredAmount;
		}
		
		public override void Save()
		{
			Preferences node = GetSaveNode();
			
			node.SetInt("amount", amount);
			node.SetInt("reportedAmount", reportedAmount);
		}
		
		public override void Load()
		{
			Preferences node = GetSaveNode();
			
			// Missing keys give 0, so a new player starts with no progress.
			amount = node.GetInt("amount", 0);
			reportedAmount = node.GetInt("reportedAmount", 0);
		}

		override public string GetIdName()
		{
			// For example, BattlesWon with a goal of 10 is named BattlesWon10.
			return this.GetType().Name + requiredAmount.ToString();
		}
		
		public override void ReportGameCenter()
		{
			if (reportedAmount < amount)
			{
			}
		}
		
		public override void ReportKiip()
		{
			if (amount >= requiredAmount && reportedAmountKiip < requiredAmount)
			{
				reportedAmountKiip = amount;
			}
		}
		
		public override void ReportFinishedGameCenter()
		{
			reportedAmount = amount;
		}
		
		public override void CompleteAchevement()
		{
			// Not saved here; the change persists only when Save runs later.
			this.amount = this.requiredAmount;
		}
	}
}
