/// <summary>
/// Popup for a league prize; closing it pops it from the handler's popups and drops the prize
/// from the player's cache.
/// </summary>
public class DialogLobbyPrizePVP : DialogMessageBox
{
	public Sprite image;
	public PrizeFieldPVP prizeField;

	Lobby.Prize prize;

	public void Init(Lobby.Prize prize)
	{
		this.prize = prize;
		eventName = "OnClosePopUpDialog";
		SetText(prize.message);
		prizeField.price.SetPrice(prize.gold, prize.crystals);
		prizeField.xp.Text = prize.experience.ToString();
		prizeField.xpObj.SetActive(prize.experience != 0);
		StartCoroutine(Utils.UpdateSprite(image, prize.imageUrl));
	}

	public Lobby.Prize GetPrize()
	{
		return prize;
	}

	protected override void OnDialogClose()
	{
		CD.player.RemovePrize(prize.givenPrizeId);
	}
}
