/*
 * On Start, fills the titles layout with one disabled checkbox per achievement, checked when that
 * achievement is achieved; OnMainMenu raises OnMainMenu.
 */
using UnityEngine;
using Model.Statistic;

public class ControlDialogStatistics : ControlDialog
{
	public ControlCheckBox titlePrefab;
	public Layout titles;
	public Layout souvenirs;
	public Layout kisses;

	public ControlDialogStatistics() : base() {}
	
	public override void Start ()
	{
		base.Start ();
		InitTitles ();
	}

	protected void InitTitles ()
	{
		LoadObjects (Achievement.achievements, titles);
	}

	protected void LoadObjects (Achievement.Achievements achievements, Layout grid)
	{
		foreach (Achievement achievement in achievements) {
			ControlCheckBox checkBox = (ControlCheckBox)Instantiate (titlePrefab);
			checkBox.controlEnabled = false;
			checkBox.controlChecked = achievement.IsAchieved ();
			checkBox.transform.parent = grid.transform;
		}
		// The layout is refreshed once, after every checkbox has been parented to it.
		grid.Refresh ();
	}

	public void OnMainMenu ()
	{
		RaiseEvent (this, "OnMainMenu");
	}
}
