using UnityEngine;
using Model.Statistic;

#if UNITY_IPHONE
public class StatisticsGameCenterListener : MonoBehaviour
{
	void Start()
	{
	}
	
	public void ReportAchievementFinished(string id)
	{
	}

	void OnDisable()
	{
	}
}
#endif
