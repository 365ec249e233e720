/*
 * Picks one array element at random, every index equally likely; an empty array throws.
 */
namespace Model
{
	public static class ArrayExtension
	{
		public static T RandomChoice<T>(this T[] array)
		{
			return array[UnityEngine.Random.Range(0, array.Length)];
		}
	}
}
