using System;
using UnityEngine;

/// <summary>
/// Armour stats of both knights of a test battle, edited in the inspector; setting updateStats
/// applies them again.
/// </summary>
public class ArmorConfiguration : MonoBehaviour
{
	[Serializable]
	public class ShortStats
	{
		public int attack;
		public int block;
		public int crit;
		public int durability;
		public int hp;
	}

	[Serializable]
	public class KnightStats
	{
		public ShortStats helmStats = new ShortStats();
		public ShortStats chestStats = new ShortStats();
		public ShortStats legsStats = new ShortStats();
		public ShortStats shoulderStats = new ShortStats();
		public ShortStats lanceStats = new ShortStats();
		public ShortStats horseStats = new ShortStats();
		public ShortStats shieldStats = new ShortStats();
	}

	public KnightStats leftArmorStats = new KnightStats();
	public KnightStats rightArmorStats = new KnightStats();
	public bool updateStats;
}
