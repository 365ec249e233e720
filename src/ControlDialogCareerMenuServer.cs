/*
 * Server-backed career menu. Init(Response) stores each shop item under its productId and then
 * runs the base Init, which rebuilds careers from the model's career list. items therefore serves
 * as a lookup by career name for the price, description and requirement. OnBuy checks the
 * displayed price against the player's funds. After a successful purchase it logs the crystal
 * spending, closes the dialog and moves abilities in slots at or beyond maxAbilities to the empty
 * position.
 */
using System.Collections.Generic;

public class ControlDialogCareerMenuServer : ControlDialogCareerMenuBase
{
	public class Response
	{
		public ServerShopProvider.Items items;
	}

	Dictionary<string, ServerShopProvider.Item> items = new Dictionary<string, ServerShopProvider.Item>();

	int abilityEmptyPosition = ControlAbilityDrop.EmptyPosition;

	protected override Model.Price GetCareerChangePrice()
	{
		if (items.ContainsKey(career))
			return new Model.Price(items[career].priceGold, items[career].priceCrystals);
		// A career without a shop item falls back to 0 gold and 100 crystals.
		return new Model.Price(0, 100);
	}

	protected override string GetCareerDescription()
	{
		// The last line of the item description is the requirement and the rest is the
		// description: "A\nB\nReq" gives "A\nB" here and "Req" from GetReqiurements. A description
		// without a line break is returned whole by both.
		if (items.ContainsKey(career))
		{
			string[] lines = items[career].description.Split(new string[] {"\n"}, System.StringSplitOptions.None);
			return items[career].description.Replace("\n"+lines[lines.Length - 1], string.Empty);
		}
		return string.Empty;
	}

	protected override string GetReqiurements()
	{
		if (items.ContainsKey(career))
		{
			string[] lines = items[career].description.Split(new string[] {"\n"}, System.StringSplitOptions.None);
			return lines[lines.Length - 1];
		}
		return string.Empty;
	}

	public void Init(Response response)
	{
		careers = new string[response.items.Count];
		for (int i = 0; i < careers.Length; i++)
		{
			careers[i] = response.items[i].productId;
			// Dictionary.Add throws if two items share a productId.
			items.Add(careers[i], response.items[i]);
		}

		Init();
	}

	protected override string GetPlayerCareer()
	{
		return CD.player.career;
	}

	public override void OnBack()
	{
		CloseDialog();
	}

	public override void OnBuy()
	{
		Model.PlayerProfile player = CD.player;
		bool enoughMoney = Model.Price.checkEnoughMoney(player, price.price);
		
		// With too little money, nothing happens.
		if (enoughMoney)
		{	
			ServerShopProvider.Item item = items[career];
			string uri = ServerGameSettings.getBuffBuyUrl(item.productId, item.amount);
			ServerQuery.SuccessAction<ServerShopProvider.BuffBuyResponse> successAction = delegate(ServerShopProvider.BuffBuyResponse response, ControlDialogAsync async) {
				Analytics.Instance.LogRubySpending(Analytics.ItemType.Class, item.priceCrystals);
				OnShare();
				OnBack();

				foreach(Model.Abilities.Ability ability in CD.player.abilities)
				{
					if (ability.position >= CD.player.maxAbilities && ability.position != abilityEmptyPosition)
						ability.position = abilityEmptyPosition;
				}
			};
			StartCoroutine(CD.serverQuery.GetResponse<ServerShopProvider.BuffBuyResponse>(uri, successAction, string.Empty));
		}
	}
	
	void OnShare()
	{
	}
}
