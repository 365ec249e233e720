using UnityEngine;

namespace Model
{
	// Titles are a special additional thing in game, that cannot be purchased, but given with achievement. One level title
	// shows the progress of player, and provides him with bonuses comparing to previous titles.
	public class Title
	{
		public string name;
		public string caption;
		public string icon;
		/// <summary>
		/// Presumably the threshold needed to earn the title, measured against currentAmount.
		/// </summary>
		public int amount;
		public int currentAmount;
		public int bonus;
		public Knight.Bonus statBonus;
		public string description;
		/// <summary>
		/// Shown while isAccessible is false.
		/// </summary>
		public string lockedDescription; // Displayed when the title is not accessible (earned) yet
		public int rarity;
		public bool isAccessible;
		public bool isUsed = false;
	}
}
