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
        // Days are zero-based: day 0 shows as "Day 1".
        int currentDay = dailyBonus.GetCurrentDay();
        Model.Price dailyPrize = dailyBonus.GetDailyPrize(currentDay);
        this.descriptionLabel.Text = Locale.T("control_daily_prize_dialog_description");
        this.prizeLabel.Text = this.GetPrizeText(dailyPrize);
        this.LoadPrizeIcon(this.prizeIcon.transform, this.GetPrizeIconSmall(dailyPrize));
        // num follows the array index, so null cells still use up a day number.
        int num = 0;
        ControlDailyPrizeIcon[] array = this.dayPanels;
        for (int i = 0; i < array.Length; i++) {
            ControlDailyPrizeIcon controlDailyPrizeIcon = array[i];
            if (controlDailyPrizeIcon != null) {
                Model.Price dailyPrize2 = dailyBonus.GetDailyPrize(num);
                controlDailyPrizeIcon.dayLabel.Text = Locale.T("control_daily_prize_dialog_day", new object[]
				{
					num + 1
				});
                controlDailyPrizeIcon.prizeLabel.Text = this.GetPrizeText(dailyPrize2);
                // Every cell is first disabled as the default state, so only today's cell stays
                // active.
                controlDailyPrizeIcon.background.defaultControlState = UIButton.CONTROL_STATE.DISABLED;
                controlDailyPrizeIcon.background.SetControlState(UIButton.CONTROL_STATE.DISABLED);
                if (currentDay == num) {
                    controlDailyPrizeIcon.background.defaultControlState = UIButton.CONTROL_STATE.NORMAL;
                    controlDailyPrizeIcon.background.SetControlState(UIButton.CONTROL_STATE.NORMAL);
                }
                this.LoadPrizeIcon(controlDailyPrizeIcon.prizeIcon.transform, this.GetPrizeIcon(dailyPrize2));
            }
            num++;
        }
    }
    private string GetPrizeText(Model.Price prize)
    {
        // Crystals take priority; gold is shown only when crystals are zero. E.g. 5 crystals and
        // 100 gold shows "5".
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
        // Old icons are cleared first so a re-init does not stack icons.
        Utils.DestroyAllChildren(place);
        string path = "Prefabs/Icons/" + prizeIcon;
        GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(Resources.Load(path));
        Utils.SetParent(gameObject.transform, place);
    }
}
