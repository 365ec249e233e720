/*
 * Holds the per-day gold and crystal lists and a one-shot flag telling whether a daily prize is
 * waiting.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Model
{
	public class DailyPrize
	{
		public List<int> gold;
		public List<int> crystals;
		public bool hasDailyPrize;
		public int currentDay;

		public DailyPrize()
		{
		}

		public int GetCurrentDay()
		{
			return currentDay;
		}

		public bool IsHasDailyPrize()
		{
			// Reading clears the flag, so only the first call after it is set returns true.
			var result = hasDailyPrize;
			hasDailyPrize = false;
			return result;
		}

		public Price GetDailyPrize(int day)
		{
			if (gold == null || crystals == null)
			{
				return Price.zero;
			}

			// Clamps to the shorter list, so both lists must be non-empty; with 7 gold and 5
			// crystal entries, day 9 reads index 4.
			int checkedDay = Mathf.Clamp(day, 0, Mathf.Min(gold.Count, crystals.Count) - 1);
			return new Price(gold[checkedDay], crystals[checkedDay]);
		}

		protected int[] GetIntArray(System.Collections.ArrayList array) 
		{
			return System.Array.ConvertAll<object, int>(array.ToArray(), (value) =>
			{
				return (int) ((double) value);
			});
		}
	}

}
