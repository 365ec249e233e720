/// <summary>
/// Asks to buy one server shop item; OK buys it and raises eventName once it is bought.
/// </summary>
public class DialogConfirmBuyServer : DialogMessageBox
{
	public Price price;

	ServerShopProvider.Item item;

	public void SetItem(ServerShopProvider.Item item)
	{
		this.item = item;
		price.SetPrice(item.priceGold, item.priceCrystals);
	}

	/// <summary>
	/// Without enough money the box closes and the offer to buy gold or rubies shows instead.
	/// </summary>
	public override void OnDialogOk()
	{
		if (Model.Price.checkEnoughMoney(CD.player, new Model.Price(item.priceGold, item.priceCrystals)))
			Model.ShopProviders.ServerProvider.Buy(item, RaiseEvent);
		CloseDialog();
	}
}
