/*
 * Shows the result of an offline battle on top of the base prize dialog. It adds the rating, the
 * rating change with an up or down arrow, and a win or loss line naming the rival.
 */
using UnityEngine;

public class ControlDialogPrizeOffline : ControlDialogPrize
{
	public SpriteLabel rating;
	public SpriteLabel delta;
	public SpriteLabel rivalInfo;
	public UIButtonCustom up;
	public UIButtonCustom down;
	
	public LayoutGrid prizeField;
	
	
	public void Init(Model.TournamentResultsServerGame results, Model.Statistic.Achievement[] achievements, string rivalName)
	{
		base.Init(results, achievements);

        // Uses the same format as the server prize dialog: "1520(" followed by "+12)" or "-8)".
        rating.Text = results.GetRating().ToString() + "(";
        delta.Text = (results.GetRatingDelta() < 0 ? string.Empty : "+") + results.GetRatingDelta().ToString() + ")";
        up.gameObject.active = results.GetRatingDelta() >= 0;
        down.gameObject.active = results.GetRatingDelta() < 0;
		
		// The base Init has already set the prize, so a crystal reward widens the grid to three
		// columns.
		if (prize.price.crystals != 0)
		{
			prizeField.columnCount = 3;
		}
		
		rivalInfo.Text = Locale.T(won ? "offline_win_info" : "offline_lose_info", new object[] { rivalName });
	}

	/// <summary>
	/// Refreshes the grid after Init so the column change made there is laid out.
	/// </summary>
	public void Start()
	{
		prizeField.Refresh();
	}
	
	protected void OnDialogOk()
	{
		RaiseEvent();
		CloseDialog();
	}
}
