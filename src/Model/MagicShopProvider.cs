/*
 * Base for the ability shop. Subclasses fill abilitiesToBuy and complete each operation through a
 * callback, while balances, the ability limit and owned abilities are read live from the current
 * player.
 */
using System;
using System.Collections.Generic;

namespace Model
{
	public abstract class MagicShopProvider : ControlDialogAsync.IAsyncOperationResult
	{
		public class Item
		{
			public string ability;
			public int priceGold;
			public int priceCrystals;
			public bool locked;
			public string lockedDescription = string.Empty;
		}
		
		public class AbilitiesToBuy : List<Item>
		{
		}
		
		public class Abilities : List<Model.Abilities.Ability>
		{
		}

		public AbilitiesToBuy abilitiesToBuy = new AbilitiesToBuy();

		protected string _error;
		public string error { get { return _error; } }

		protected string career = string.Empty;

		public abstract void Reset();
		public abstract void Fetch(Action postAction);
		public abstract void Buy(Item item, int amount, Action postAction);
		public abstract void Equip(Action postAction);

		/// <summary>
		/// Returns a new list on each call, so callers can change it without touching the player's
		/// own abilities.
		/// </summary>
		public Abilities abilities
		{
			get
			{
				Abilities result = new Abilities();
				result.AddRange(CD.player.abilities);
				return result;
			}
		}

		public int Gold
		{
			get { return CD.player.gold; }
		}
		public int Crystals
		{
			get { return CD.player.crystals; }
		}

		public int MaxAbilities
		{
			get { return CD.player.maxAbilities; }
		}
		
		/// <summary>
		/// True only when the list is non-empty and was built for the player's current career, so a
		/// career change makes the shop count as uninitialized.
		/// </summary>
		public bool isInitialized {
			get {
				return abilitiesToBuy.Count != 0 &&
					   career == CD.player.career;
			}
		}		
	}
}
