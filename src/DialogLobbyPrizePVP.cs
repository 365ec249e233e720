/// <summary>
/// Popup for a league prize; OK pops it from the handler's popups and drops the prize from the
/// player's cache.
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

	public override void OnDialogOk()
	{
		CD.player.RemovePrize(prize.givenPrizeId);
		base.OnDialogOk();
	}
}
