/// <summary>
/// Daily login bonus popup; closing it reports OnCloseDailyPrizeDialog to the handler.
/// </summary>
public class DialogDailyPrize : DialogMessageBox
{
	public ControlDailyPrizePanel panel;

	public void Init(Model.DailyPrize dailyBonus)
	{
		eventName = "OnCloseDailyPrizeDialog";
		panel.InitDailyPrizes(dailyBonus);
	}
}
