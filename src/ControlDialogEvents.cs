/// <summary>
/// Events menu of the campaign map; OnEvent opens the daily event tournament.
/// </summary>
public class ControlDialogEvents : ControlDialog
{
	public ControlDialogServerStatisticsView statisticsViewPrefab;

	public void OnEvent()
	{
		ControlDialogServerStatisticsView view = (ControlDialogServerStatisticsView)Instantiate(statisticsViewPrefab);
		view.transform.parent = transform;
		view.InitEventMode();
	}
}
