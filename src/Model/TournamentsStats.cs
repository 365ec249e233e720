/*
 * Holds the rival names for each tournament key and the ordered list of tournament keys, both
 * filled once by the static constructor before the first use of the class.
 */
using System;
using System.Collections.Generic;

namespace Model
{
	public class TournamentsStats
	{
		/// <summary>
		/// Rival lists can repeat a name, as "Normal1" in tournament1 and "Alchemist10" in
		/// tournament10. The list lengths are 1, 3, 4, 4 and then 5 from tournament4 on.
		/// </summary>
		public static Dictionary<string,string[]> Rivals = new Dictionary<string, string[]>();
		public static string[] Tournaments;
		static TournamentsStats()
		{
			Rivals["tutorial"] = new String[] { "Normal1" };
			
			Rivals["tournament1"] = new String[] { "Normal1", "Normal1", "Normal2" };
			
			Rivals["tournament2"] = new String[] { "Warlock2", "Normal2", "Normal2", "Warlock3" };
			
			Rivals["tournament3"] = new String[] { "Alchemist3", "Warlock3", "Normal3", "Alchemist4" };
			
			Rivals["tournament4"] = new String[] { "Paropank4", "Alchemist4", "Warlock4", "Normal4", "Paropank5" };
			
			Rivals["tournament5"] = new String[] { "Normal5", "Warlock5", "Paropank5", "Alchemist5", "Normal6" };
			

			Rivals["tournament6"] = new String[] { "Warlock6", "Alchemist6", "Paropank6", "Normal6", "Warlock7" };
			
			Rivals["tournament7"] = new String[] { "Alchemist7", "Normal7", "Warlock7", "Paropank7", "Alchemist8" };
			
			Rivals["tournament8"] = new String[] { "Paropank8", "Alchemist8", "Normal8", "Warlock8", "Paropank9" };
			
			Rivals["tournament9"] = new String[] { "Warlock9", "Alchemist9", "Normal9", "Paropank9", "Normal10" };
			
			// Only this tournament ends with a name whose number is not one higher than the
			// tournament number.
			Rivals["tournament10"] = new String[] { "Alchemist10", "Normal10", "Warlock10", "Paropank10", "Alchemist10" };
			
			// The eleven names, from tutorial to tournament10, are exactly the Rivals keys, so
			// indexing Rivals with any element here succeeds.
			Tournaments = new string[] { "tutorial", "tournament1", "tournament2", "tournament3","tournament4", "tournament5", "tournament6", "tournament7","tournament8", "tournament9", "tournament10" };
		}
	}
}
