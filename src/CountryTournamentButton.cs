using UnityEngine;

/// <summary>
/// Button on the campaign map that opens the country tournament.
/// </summary>
public class CountryTournamentButton : MonoBehaviour
{
	public ControlDialogServerStatisticsView statisticsViewPrefab;

	void OnCountryTournament()
	{
		ControlDialogServerStatisticsView view = (ControlDialogServerStatisticsView)Instantiate(statisticsViewPrefab);
		view.transform.parent = CD.Get.transform;
		view.InitCountryMode();
	}
}
