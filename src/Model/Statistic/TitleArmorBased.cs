/*
 * Base for achievements tied to one armor piece, adding that piece to the id name.
 */
using System;
using Model.Statistic;

namespace Model.Statistic
{
	public class TitleArmorBased : AchievementNumerical
	{				
		protected Armor.Type armor;
		
		public TitleArmorBased(Armor.Type armor, int amount) : base(amount)
		{
			this.armor = armor;
		}
		
		override public string GetIdName()
		{
			// For example, GotHitsIn(Helm, 25) gives GotHitsInHelm25.
			return this.GetType().Name + armor.ToString() + requiredAmount.ToString();
		}
	}
}
