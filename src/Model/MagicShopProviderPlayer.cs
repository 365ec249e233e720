/*
 * Offers every ability of four fixed careers, each priced through Knight, with the list built once
 * in the constructor; fetch, buy and equip only invoke their callbacks.
 */
using System;

namespace Model
{
	public class MagicShopProviderPlayer : MagicShopProvider
	{
		private string[] careersWithAbilities = new string[] {
			"normal",
			"paropank",
			"warlock",
			"alchemist"
		};

		public MagicShopProviderPlayer ()
		{
			Init ();
		}

		/// <summary>
		/// Clears first so repeated calls do not duplicate entries; order follows
		/// careersWithAbilities, then each career's ability list.
		/// </summary>
		private void Init()
		{
			abilitiesToBuy.Clear ();

			PlayerProfile player = CD.player;

			foreach (string careerName in careersWithAbilities)
			{
				Knight.Career info = Knight.careers[careerName];
				foreach (string ability in info.abilities)
				{					
					abilitiesToBuy.Add (new Item() {
						ability = ability, 
						priceGold = Knight.GetAbilityPrice(ability),
						priceCrystals = Knight.GetAbilityCrystalPrice (ability)
						});
				}
			}
		}

		public override void Fetch (Action postAction)
		{
			postAction.Invoke ();
		}

		public override void Buy (Item item, int amount, Action postAction)
		{
			postAction.Invoke ();
		}

		public override void Equip (Action postAction)
		{
			postAction.Invoke ();
		}

		public override void Reset()
		{
		}
	}
}
