/*
 * Holds four static tables keyed by "tutorial.N" or "tournamentN.M" strings, each key mapping to
 * an int array. The array length is fixed per table: five for ArmorLevels, two for LanceLevels,
 * and one for HorseLevels and PlayerLevels. The static constructor fills all four once, before any
 * member of the class is first used. Most entries are all zeros, and each non-tutorial entry has
 * at most one nonzero element.
 */
using System.Collections.Generic;

namespace Model
{
	public class LootStats
	{

		/// <summary>
		/// Five values per key. Outside the tutorial, each of the five positions gets the value 2,
		/// then 3, then 4, exactly once each and in that rising order across the tournaments.
		/// </summary>
		public static Dictionary<string,int[]> ArmorLevels = new Dictionary<string, int[]>();
		/// <summary>
		/// Two values per key. The second element is 0 in every entry, and the first steps 1, 2, 3,
		/// 4 at tutorial.1, tournament3.4, tournament6.5 and tournament9.5.
		/// </summary>
		public static Dictionary<string,int[]> LanceLevels = new Dictionary<string, int[]>();
		/// <summary>
		/// One value per key, stepping 1, 2, 3, 4 at tutorial.1, tournament2.4, tournament5.5 and
		/// tournament8.5; every other entry is 0.
		/// </summary>
		public static Dictionary<string,int[]> HorseLevels = new Dictionary<string, int[]>();
		/// <summary>
		/// One value per key, 0 at both tutorial keys and stepping 1, 2, 3, 4 at tournament1.1,
		/// tournament2.4, tournament5.5 and tournament9.5.
		/// </summary>
		public static Dictionary<string,int[]> PlayerLevels = new Dictionary<string, int[]>();
		/// <summary>
		/// Reading a key not added here through the indexer throws KeyNotFoundException, so callers
		/// must spell keys exactly as written; TryGetValue avoids the throw. The fields and arrays
		/// are public and writable, so a change made by one caller is seen by every later reader.
		/// </summary>
		static LootStats()
		{
			
			// tutorial.1 is the only armor entry with every position set, all to 1.
			ArmorLevels["tutorial.1"] = new int[] { 1, 1, 1, 1, 1 };
			ArmorLevels["tutorial.2"] = new int[] { 0, 0, 0, 0, 0 };
			// Tournament 1 has three keys, tournaments 2 and 3 have four, and tournaments 4 to 10
			// have five each. All four tables use this same key set, and the counts match the
			// rival list lengths in TournamentsStats, except that the tutorial has two keys
			// against one rival.
			ArmorLevels["tournament1.1"] = new int[] { 0, 0, 0, 0, 0 };
			ArmorLevels["tournament1.2"] = new int[] { 0, 0, 0, 0, 0 };
			// Example: ArmorLevels["tournament1.3"][0] gives 2, and every other index of this
			// entry gives 0.
			ArmorLevels["tournament1.3"] = new int[] { 2, 0, 0, 0, 0 };
			
			ArmorLevels["tournament2.1"] = new int[] { 0, 0, 0, 0, 0 };
			ArmorLevels["tournament2.2"] = new int[] { 0, 0, 0, 0, 0 };
			ArmorLevels["tournament2.3"] = new int[] { 0, 2, 0, 0, 0 };
			ArmorLevels["tournament2.4"] = new int[] { 0, 0, 0, 0, 0 };
			
			ArmorLevels["tournament3.1"] = new int[] { 0, 0, 0, 0, 0 };
			ArmorLevels["tournament3.2"] = new int[] { 0, 0, 2, 0, 0 };
			ArmorLevels["tournament3.3"] = new int[] { 0, 0, 0, 0, 0 };
			ArmorLevels["tournament3.4"] = new int[] { 0, 0, 0, 0, 0 };
			
			// Tournament 4 is the only one with three nonzero armor entries: index 3 at .1, index
			// 4 at .3 and index 0 at .5.
			ArmorLevels["tournament4.1"] = new int[] { 0, 0, 0, 2, 0 };
			ArmorLevels["tournament4.2"] = new int[] { 0, 0, 0, 0, 0 };
			ArmorLevels["tournament4.3"] = new int[] { 0, 0, 0, 0, 2 };
			ArmorLevels["tournament4.4"] = new int[] { 0, 0, 0, 0, 0 };
			// The first 3 appears here at index 0. The 3s then move through indices 1, 2, 3 and 4
			// at tournament5.2, 5.4, 6.1 and 6.3.
			ArmorLevels["tournament4.5"] = new int[] { 3, 0, 0, 0, 0 };
			
			ArmorLevels["tournament5.1"] = new int[] { 0, 0, 0, 0, 0 };
			ArmorLevels["tournament5.2"] = new int[] { 0, 3, 0, 0, 0 };
			ArmorLevels["tournament5.3"] = new int[] { 0, 0, 0, 0, 0 };
			ArmorLevels["tournament5.4"] = new int[] { 0, 0, 3, 0, 0 };
			ArmorLevels["tournament5.5"] = new int[] { 0, 0, 0, 0, 0 };
			

			ArmorLevels["tournament6.1"] = new int[] { 0, 0, 0, 3, 0 };
			ArmorLevels["tournament6.2"] = new int[] { 0, 0, 0, 0, 0 };
			ArmorLevels["tournament6.3"] = new int[] { 0, 0, 0, 0, 3 };
			ArmorLevels["tournament6.4"] = new int[] { 0, 0, 0, 0, 0 };
			ArmorLevels["tournament6.5"] = new int[] { 0, 0, 0, 0, 0 };
			
			ArmorLevels["tournament7.1"] = new int[] { 0, 0, 0, 0, 0 };
			ArmorLevels["tournament7.2"] = new int[] { 0, 0, 0, 0, 0 };
			// The 4s start here at index 2 and reach the other indices at 7.5 (index 0), 8.3
			// (index 3), 9.3 (index 4) and 10.1 (index 1).
			ArmorLevels["tournament7.3"] = new int[] { 0, 0, 4, 0, 0 };
			ArmorLevels["tournament7.4"] = new int[] { 0, 0, 0, 0, 0 };
			ArmorLevels["tournament7.5"] = new int[] { 4, 0, 0, 0, 0 };
			
			ArmorLevels["tournament8.1"] = new int[] { 0, 0, 0, 0, 0 };
			ArmorLevels["tournament8.2"] = new int[] { 0, 0, 0, 0, 0 };
			ArmorLevels["tournament8.3"] = new int[] { 0, 0, 0, 4, 0 };
			ArmorLevels["tournament8.4"] = new int[] { 0, 0, 0, 0, 0 };
			ArmorLevels["tournament8.5"] = new int[] { 0, 0, 0, 0, 0 };
			
			ArmorLevels["tournament9.1"] = new int[] { 0, 0, 0, 0, 0 };
			ArmorLevels["tournament9.2"] = new int[] { 0, 0, 0, 0, 0 };
			ArmorLevels["tournament9.3"] = new int[] { 0, 0, 0, 0, 4 };
			ArmorLevels["tournament9.4"] = new int[] { 0, 0, 0, 0, 0 };
			ArmorLevels["tournament9.5"] = new int[] { 0, 0, 0, 0, 0 };
			
			// This is the last nonzero armor entry; tournament10.2 through tournament10.5 are all
			// zeros.
			ArmorLevels["tournament10.1"] = new int[] { 0, 4, 0, 0, 0 };
			ArmorLevels["tournament10.2"] = new int[] { 0, 0, 0, 0, 0 };
			ArmorLevels["tournament10.3"] = new int[] { 0, 0, 0, 0, 0 };
			ArmorLevels["tournament10.4"] = new int[] { 0, 0, 0, 0, 0 };
			ArmorLevels["tournament10.5"] = new int[] { 0, 0, 0, 0, 0 };
			

			//---------------------------------------------------

			LanceLevels["tutorial.1"] = new int[] { 1, 0 };
			// The tutorial.1 entry just above holds this table's only 1, in the first position.
			LanceLevels["tutorial.2"] = new int[] { 0, 0 };
			LanceLevels["tournament1.1"] = new int[] { 0, 0 };
			LanceLevels["tournament1.2"] = new int[] { 0, 0 };
			LanceLevels["tournament1.3"] = new int[] { 0, 0 };
			
			LanceLevels["tournament2.1"] = new int[] { 0, 0 };
			LanceLevels["tournament2.2"] = new int[] { 0, 0 };
			LanceLevels["tournament2.3"] = new int[] { 0, 0 };
			LanceLevels["tournament2.4"] = new int[] { 0, 0 };
			
			LanceLevels["tournament3.1"] = new int[] { 0, 0 };
			LanceLevels["tournament3.2"] = new int[] { 0, 0 };
			LanceLevels["tournament3.3"] = new int[] { 0, 0 };
			// The first value rises to 2 here, while the second element stays 0 as in every lance
			// entry.
			LanceLevels["tournament3.4"] = new int[] { 2, 0 };
			
			LanceLevels["tournament4.1"] = new int[] { 0, 0 };
			LanceLevels["tournament4.2"] = new int[] { 0, 0 };
			LanceLevels["tournament4.3"] = new int[] { 0, 0 };
			LanceLevels["tournament4.4"] = new int[] { 0, 0 };
			LanceLevels["tournament4.5"] = new int[] { 0, 0 };
			
			LanceLevels["tournament5.1"] = new int[] { 0, 0 };
			LanceLevels["tournament5.2"] = new int[] { 0, 0 };
			LanceLevels["tournament5.3"] = new int[] { 0, 0 };
			LanceLevels["tournament5.4"] = new int[] { 0, 0 };
			LanceLevels["tournament5.5"] = new int[] { 0, 0 };
			

			LanceLevels["tournament6.1"] = new int[] { 0, 0 };
			LanceLevels["tournament6.2"] = new int[] { 0, 0 };
			LanceLevels["tournament6.3"] = new int[] { 0, 0 };
			LanceLevels["tournament6.4"] = new int[] { 0, 0 };
			// Example: LanceLevels["tournament6.5"] gives {3, 0}, so index 0 reads 3 and index 1
			// reads 0.
			LanceLevels["tournament6.5"] = new int[] { 3, 0 };
			
			LanceLevels["tournament7.1"] = new int[] { 0, 0 };
			LanceLevels["tournament7.2"] = new int[] { 0, 0 };
			LanceLevels["tournament7.3"] = new int[] { 0, 0 };
			LanceLevels["tournament7.4"] = new int[] { 0, 0 };
			LanceLevels["tournament7.5"] = new int[] { 0, 0 };
			
			LanceLevels["tournament8.1"] = new int[] { 0, 0 };
			LanceLevels["tournament8.2"] = new int[] { 0, 0 };
			LanceLevels["tournament8.3"] = new int[] { 0, 0 };
			LanceLevels["tournament8.4"] = new int[] { 0, 0 };
			LanceLevels["tournament8.5"] = new int[] { 0, 0 };
			
			LanceLevels["tournament9.1"] = new int[] { 0, 0 };
			LanceLevels["tournament9.2"] = new int[] { 0, 0 };
			LanceLevels["tournament9.3"] = new int[] { 0, 0 };
			LanceLevels["tournament9.4"] = new int[] { 0, 0 };
			// This is the last nonzero lance entry; all of tournament10 is zero.
			LanceLevels["tournament9.5"] = new int[] { 4, 0 };
			
			LanceLevels["tournament10.1"] = new int[] { 0, 0 };
			LanceLevels["tournament10.2"] = new int[] { 0, 0 };
			LanceLevels["tournament10.3"] = new int[] { 0, 0 };
			LanceLevels["tournament10.4"] = new int[] { 0, 0 };
			LanceLevels["tournament10.5"] = new int[] { 0, 0 };
			

			//---------------------------
			HorseLevels["tutorial.1"] = new int[] { 1 };
			// Counting tutorial.1 above, the horse values rise by one at each nonzero entry: 1,
			// then 2 at tournament2.4, 3 at tournament5.5 and 4 at tournament8.5.
			HorseLevels["tutorial.2"] = new int[] { 0 };
			HorseLevels["tournament1.1"] = new int[] { 0 };
			HorseLevels["tournament1.2"] = new int[] { 0 };
			HorseLevels["tournament1.3"] = new int[] { 0 };
			
			HorseLevels["tournament2.1"] = new int[] { 0 };
			HorseLevels["tournament2.2"] = new int[] { 0 };
			HorseLevels["tournament2.3"] = new int[] { 0 };
			// PlayerLevels holds its 2 under this same key.
			HorseLevels["tournament2.4"] = new int[] { 2 };
			
			HorseLevels["tournament3.1"] = new int[] { 0 };
			HorseLevels["tournament3.2"] = new int[] { 0 };
			HorseLevels["tournament3.3"] = new int[] { 0 };
			HorseLevels["tournament3.4"] = new int[] { 0 };
			
			HorseLevels["tournament4.1"] = new int[] { 0 };
			HorseLevels["tournament4.2"] = new int[] { 0 };
			HorseLevels["tournament4.3"] = new int[] { 0 };
			HorseLevels["tournament4.4"] = new int[] { 0 };
			HorseLevels["tournament4.5"] = new int[] { 0 };
			
			HorseLevels["tournament5.1"] = new int[] { 0 };
			HorseLevels["tournament5.2"] = new int[] { 0 };
			HorseLevels["tournament5.3"] = new int[] { 0 };
			HorseLevels["tournament5.4"] = new int[] { 0 };
			// HorseLevels and PlayerLevels both hold 3 under tournament5.5.
			HorseLevels["tournament5.5"] = new int[] { 3 };
			

			HorseLevels["tournament6.1"] = new int[] { 0 };
			HorseLevels["tournament6.2"] = new int[] { 0 };
			HorseLevels["tournament6.3"] = new int[] { 0 };
			HorseLevels["tournament6.4"] = new int[] { 0 };
			HorseLevels["tournament6.5"] = new int[] { 0 };
			
			HorseLevels["tournament7.1"] = new int[] { 0 };
			HorseLevels["tournament7.2"] = new int[] { 0 };
			HorseLevels["tournament7.3"] = new int[] { 0 };
			HorseLevels["tournament7.4"] = new int[] { 0 };
			HorseLevels["tournament7.5"] = new int[] { 0 };
			
			HorseLevels["tournament8.1"] = new int[] { 0 };
			HorseLevels["tournament8.2"] = new int[] { 0 };
			HorseLevels["tournament8.3"] = new int[] { 0 };
			HorseLevels["tournament8.4"] = new int[] { 0 };
			// This is the last nonzero horse entry; tournaments 9 and 10 are all zero.
			HorseLevels["tournament8.5"] = new int[] { 4 };
			
			HorseLevels["tournament9.1"] = new int[] { 0 };
			HorseLevels["tournament9.2"] = new int[] { 0 };
			HorseLevels["tournament9.3"] = new int[] { 0 };
			HorseLevels["tournament9.4"] = new int[] { 0 };
			HorseLevels["tournament9.5"] = new int[] { 0 };
			
			HorseLevels["tournament10.1"] = new int[] { 0 };
			HorseLevels["tournament10.2"] = new int[] { 0 };
			HorseLevels["tournament10.3"] = new int[] { 0 };
			HorseLevels["tournament10.4"] = new int[] { 0 };
			HorseLevels["tournament10.5"] = new int[] { 0 };
			

			//----------------------------------------------------
			PlayerLevels["tutorial.1"] = new int[] { 0 };
			// Both tutorial keys hold 0 here, unlike the other three tables, where tutorial.1
			// holds 1s.
			PlayerLevels["tutorial.2"] = new int[] { 0 };
			// This is the first nonzero player entry, so player values start one key after the
			// tutorial.
			PlayerLevels["tournament1.1"] = new int[] { 1 };
			PlayerLevels["tournament1.2"] = new int[] { 0 };
			PlayerLevels["tournament1.3"] = new int[] { 0 };
			
			PlayerLevels["tournament2.1"] = new int[] { 0 };
			PlayerLevels["tournament2.2"] = new int[] { 0 };
			PlayerLevels["tournament2.3"] = new int[] { 0 };
			PlayerLevels["tournament2.4"] = new int[] { 2 };
			
			PlayerLevels["tournament3.1"] = new int[] { 0 };
			PlayerLevels["tournament3.2"] = new int[] { 0 };
			PlayerLevels["tournament3.3"] = new int[] { 0 };
			PlayerLevels["tournament3.4"] = new int[] { 0 };
			

			PlayerLevels["tournament4.1"] = new int[] { 0 };
			PlayerLevels["tournament4.2"] = new int[] { 0 };
			PlayerLevels["tournament4.3"] = new int[] { 0 };
			PlayerLevels["tournament4.4"] = new int[] { 0 };
			PlayerLevels["tournament4.5"] = new int[] { 0 };
			
			PlayerLevels["tournament5.1"] = new int[] { 0 };
			PlayerLevels["tournament5.2"] = new int[] { 0 };
			PlayerLevels["tournament5.3"] = new int[] { 0 };
			PlayerLevels["tournament5.4"] = new int[] { 0 };
			PlayerLevels["tournament5.5"] = new int[] { 3 };
			

			PlayerLevels["tournament6.1"] = new int[] { 0 };
			PlayerLevels["tournament6.2"] = new int[] { 0 };
			PlayerLevels["tournament6.3"] = new int[] { 0 };
			PlayerLevels["tournament6.4"] = new int[] { 0 };
			PlayerLevels["tournament6.5"] = new int[] { 0 };
			
			PlayerLevels["tournament7.1"] = new int[] { 0 };
			PlayerLevels["tournament7.2"] = new int[] { 0 };
			PlayerLevels["tournament7.3"] = new int[] { 0 };
			PlayerLevels["tournament7.4"] = new int[] { 0 };
			PlayerLevels["tournament7.5"] = new int[] { 0 };
			
			PlayerLevels["tournament8.1"] = new int[] { 0 };
			PlayerLevels["tournament8.2"] = new int[] { 0 };
			PlayerLevels["tournament8.3"] = new int[] { 0 };
			PlayerLevels["tournament8.4"] = new int[] { 0 };
			PlayerLevels["tournament8.5"] = new int[] { 0 };
			
			PlayerLevels["tournament9.1"] = new int[] { 0 };
			PlayerLevels["tournament9.2"] = new int[] { 0 };
			PlayerLevels["tournament9.3"] = new int[] { 0 };
			PlayerLevels["tournament9.4"] = new int[] { 0 };
			// The player value 4 lands one tournament after the horse value 4: at tournament9.5
			// rather than tournament8.5.
			PlayerLevels["tournament9.5"] = new int[] { 4 };
			

			PlayerLevels["tournament10.1"] = new int[] { 0 };
			PlayerLevels["tournament10.2"] = new int[] { 0 };
			PlayerLevels["tournament10.3"] = new int[] { 0 };
			PlayerLevels["tournament10.4"] = new int[] { 0 };
			// Each key gets its own array instance, so changing the elements of one entry never
			// changes another key's values.
			PlayerLevels["tournament10.5"] = new int[] { 0 };
			
		}
	}
}
