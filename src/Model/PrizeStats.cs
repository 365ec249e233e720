/*
 * Holds one static table of three rows by eleven columns; each row starts with 99999 and then
 * rises, and each column rises from row to row.
 */
namespace Model
{
	public class PrizeStats
	{
		public static int [,] PrizeGoblet = new int[,] {
			{ 99999, 130, 240, 300, 450, 525, 600, 675, 750, 825, 900 },

			{ 99999, 160, 300, 360, 525, 600, 675, 750, 825, 900, 975 },

			{ 99999, 200, 360, 420, 600, 675, 750, 825, 900, 975, 1025 },
		};
	}
}
