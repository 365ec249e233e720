/*
 * Fills a daily prize panel from a DailyPrize model. The current day's prize gets a text and a
 * small icon at the top, and then each day cell gets its day number, amount and large icon. A
 * prize counts as crystals when its crystal amount is nonzero and as gold otherwise, and the same
 * rule picks both the number shown and the icon prefab. Every cell's button is first set disabled,
 * and only the cell matching the current day is switched back to normal.
 */
using System;
using UnityEngine;
using Model;

public class ControlDailyPrizePanel : MonoBehaviour
{
    public SpriteText descriptionLabel;
    public SpriteText prizeLabel;
    public GameObject prizeIcon;
    public ControlDailyPrizeIcon[] dayPanels;
    public void InitDailyPrizes(Model.DailyPrize dailyBonus)
    {
        int currentDay = dailyBonus.GetCurrentDay();
        Model.Price dailyPrize = dailyBonus.GetDailyPrize(currentDay);
        this.descriptionLabel.Text = Locale.T("control_daily_prize_dialog_description");
        this.prizeLabel.Text = this.GetPrizeText(dailyPrize);
        this.LoadPrizeIcon(this.prizeIcon.transform, this.GetPrizeIconSmall(dailyPrize));
        // day follows the array index, so null cells still use up a day number.
        int day = 0;
        ControlDailyPrizeIcon[] panels = this.dayPanels;
        for (int i = 0; i < panels.Length; i++) {
            ControlDailyPrizeIcon dayPanel = panels[i];
            if (dayPanel != null) {
                Model.Price dayPrize = dailyBonus.GetDailyPrize(day);
                dayPanel.dayLabel.Text = Locale.T("control_daily_prize_dialog_day", new object[]
				{
					day + 1
				});
                dayPanel.prizeLabel.Text = this.GetPrizeText(dayPrize);
                // Both the default and the live control state are set, so the disabled look is
                // also the state the button falls back to.
                dayPanel.background.defaultControlState = UIButton.CONTROL_STATE.DISABLED;
                dayPanel.background.SetControlState(UIButton.CONTROL_STATE.DISABLED);
                // Only the cell whose index equals GetCurrentDay() is re-enabled; for example,
                // current day 2 enables the third cell, labelled day 3.
                if (currentDay == day) {
                    dayPanel.background.defaultControlState = UIButton.CONTROL_STATE.NORMAL;
                    dayPanel.background.SetControlState(UIButton.CONTROL_STATE.NORMAL);
                }
                this.LoadPrizeIcon(dayPanel.prizeIcon.transform, this.GetPrizeIcon(dayPrize));
            }
            day++;
        }
    }
    private string GetPrizeText(Model.Price prize)
    {
        // Crystals win when nonzero: crystals 0 and gold 500 shows "500", while crystals 3 and
        // gold 500 shows "3".
        return ((prize.crystals != 0) ? prize.crystals : prize.gold).ToString();
    }
    private string GetPrizeIcon(Model.Price prize)
    {
        return (prize.crystals != 0) ? "Ruby3" : "Goldbar3";
    }
    private string GetPrizeIconSmall(Model.Price prize)
    {
        return (prize.crystals != 0) ? "Ruby" : "Goldbar";
    }
    private void LoadPrizeIcon(Transform place, string prizeIcon)
    {
        // Existing children are removed first, so repeated calls replace the icon instead of
        // stacking several under the same place.
        Utils.DestroyAllChildren(place);
        string path = "Prefabs/Icons/" + prizeIcon;
        // The prefab is loaded from Resources under Prefabs/Icons by the name chosen by
        // GetPrizeIcon or GetPrizeIconSmall.
        GameObject icon = (GameObject)UnityEngine.Object.Instantiate(Resources.Load(path));
        Utils.SetParent(icon.transform, place);
    }
}
