/// <summary>
/// Level-up popup after a server battle; closing it reports OnCloseLevelUpDialog to the handler.
/// </summary>
public class DialogPrizeLevelupServer : DialogMessageBox
{
	public SpriteLabel levelLabel;
	public SpriteLabel hpLabel;
	public Price prize;

	public void Init(int level, int hpDelta, int crystals)
	{
		eventName = "OnCloseLevelUpDialog";
		levelLabel.Text = level.ToString();
		hpLabel.Text = "+" + hpDelta;
		prize.SetPrice(0, crystals);
	}
}
