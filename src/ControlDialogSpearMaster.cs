/*
 * Runs the scripted two-round battle against the master of spear. Each round clones both knights,
 * rigs only the clones' melee attacks and the master's hit point factor by round index, and opens
 * with a master speech before the countdown. After the first round a tap-skippable speech is
 * followed by nested tutorial steps: the profile, the armor shop, buying a lance and confirming
 * it. Each step waits until Continue sees the player's next action through one-shot flags. The
 * first round is then recorded without keeping changes; after the second, the result is kept, the
 * defeat flag saved and the battle finished.
 */
using System;
using UnityEngine;
using Model;

public class ControlDialogSpearMaster : ControlDialogMaster
{
    /// <summary>
    /// Progress flags set by Continue in order: profileOpened, armorShopOpened, lanceBuyed,
    /// buyConfirmed, then profileClosed; none is ever cleared.
    /// </summary>
    bool profileOpened;
	bool profileClosed;
    bool armorShopOpened;
    bool lanceBuyed;
    bool buyConfirmed;

	/// <summary>
	/// The opponent is renamed and its abilities reset. On tournament level 2 with MastersTutorials
	/// enabled, every armor piece is set to level 19 with career "normal" before the base setup.
	/// </summary>
	public override void Init(Model.Knight leftKnight, Model.Knight rightKnight, Model.Background background, int tournamentLevel, int battleIndex)
	{
        rightKnight.displayName = Locale.T("master_of_spear_name");
		rightKnight = ResetAbilities(rightKnight);
		if (tournamentLevel == 2 && FeatureUpdateManager.MastersTutorials)
        {
            // сбрасываем настройки брони
            for(int i = 0; i != rightKnight.armors.Length; i++)
            {
				rightKnight.armors[i].level = 19;
				rightKnight.armors[i].career = "normal";
            }
        }

		base.Init (leftKnight, rightKnight, background, tournamentLevel, battleIndex);
	}

    /// <summary>
    /// Only the battle copies are changed, so every round starts again from the unmodified knights
    /// that ShowRoundDialog clones. Round 0 example: a master melee attack of 30 becomes 300, and
    /// the player's 30 becomes 3.
    /// </summary>
    private void PrepareKnightsForRound(int roundIndex)
    {
        // первый раунд
        if (roundIndex == 0)
        {
            rightKnightBattleCopy.knight.armors[(int)Model.Armor.Slot.MELEE].attackMax *= 10;
            rightKnightBattleCopy.knight.armors[(int)Model.Armor.Slot.MELEE].attackMin *= 10;

            leftKnightBattleCopy.knight.armors[(int)Model.Armor.Slot.MELEE].attackMin /= 10;
            leftKnightBattleCopy.knight.armors[(int)Model.Armor.Slot.MELEE].attackMax /= 10;
        }
        // второй раунд
        if (roundIndex == 1)
        {
            // The copy is cloned from a rightKnight that round 0 left untouched, because that
            // round ends with CountRound(false). So division here lowers the base value: 30
            // becomes 3, while the player's 30 becomes 3000.
            rightKnightBattleCopy.knight.armors[(int)Model.Armor.Slot.MELEE].attackMax /= 10;
            rightKnightBattleCopy.knight.armors[(int)Model.Armor.Slot.MELEE].attackMin /= 10;

            rightKnightBattleCopy.knight.koefHp = 0.1f;
            leftKnightBattleCopy.knight.armors[(int)Model.Armor.Slot.MELEE].attackMin *= 100;
            leftKnightBattleCopy.knight.armors[(int)Model.Armor.Slot.MELEE].attackMax *= 100;
        }
    }

    protected override void ShowRoundDialog()
    {
        MusicPlay();

        roundDialog = (ControlDialogRound)roundPrefab.CreateInstance(gameObject);

		// Cloned before PrepareKnightsForRound, which only edits these copies.
		leftKnightBattleCopy = leftKnight.Clone();
		rightKnightBattleCopy = rightKnight.Clone();

        PrepareKnightsForRound(results.GetRoundsCount());

        var strategyKnightLeft = new StrategyKnightPlayerTarget(weatherEffect.Weather);
        var strategyKnightRight = new StrategyKnightAIPredefinedShieldHitter(0.0f);

        strategyKnightLeft.initialState = strategyKnightLeft.StateWaitingForStart;
        strategyKnightRight.initialState = strategyKnightRight.StateWaitingForStart;

        roundDialog.Init(
			leftKnightBattleCopy,
			rightKnightBattleCopy,
			career,
			false,
			strategyKnightLeft,
			strategyKnightRight,
			false
		);

        // After Init, the master's lance tip is moved 8 units along negative local z from where
        // Init placed it.
        roundDialog.Fighters.GetRightKnight().lanceTip.localPosition = roundDialog.Fighters.GetRightKnight().lanceTip.localPosition - new Vector3(0, 0, 8);
        roundDialog.enablePauseMenu = false;
        PerformStartActionForRound();
    }


    /// <summary>
    /// Round 0 opens with line1 and round 1 with line4, both tap-skippable and with no
    /// tutorial-flag condition; round 2 goes straight to the countdown.
    /// </summary>
    void PerformStartActionForRound()
    {
        roundState = RoundState.Start;

        if (results.GetRoundsCount() == 0)
        {
            StartCoroutine(MasterSpeaks(Locale.T("master_of_spear_line1"), true, () =>
            {
                roundDialog.ShowCountDown();
            }, 15));
        }

        if (results.GetRoundsCount() == 1)
        {
            StartCoroutine(MasterSpeaks(Locale.T("master_of_spear_line4"), true, () =>
            {
                roundDialog.ShowCountDown();
            }, 15));
        }

        if ((results.GetRoundsCount() == 2))
        {
            roundDialog.ShowCountDown();
        }
    }

    public override void OnRoundFinished()
    {
        PerformEndActionForRound();
    }

    /// <summary>
    /// OnEndRound runs on both copies; with saveChanges true they replace the knights for later
    /// rounds. The round calculators, with the health bottles used, are stored in results either
    /// way.
    /// </summary>
    void CountRound(bool saveChanges)
    {
		leftKnightBattleCopy.OnEndRound();
		rightKnightBattleCopy.OnEndRound();

        if (saveChanges)
        {
            leftKnight = leftKnightBattleCopy;
			rightKnight = rightKnightBattleCopy;
        }

		RoundCalculator leftFighterResult = roundDialog.Fighters.GetLeftRoundCalculator();
		leftFighterResult.healthBottlesUsed = roundDialog.GetHealthBottlesUsed();
		results.SetRoundResults(leftFighterResult, roundDialog.Fighters.GetRightRoundCalculator());
    }

    /// <summary>
    /// After round 0, line2 must end first, once its hint is gone. Then the top bar appears and
    /// five line3 steps follow, each ending when Continue reports the next flag.
    /// </summary>
    void PerformEndActionForRound()
    {
        roundState = RoundState.End;

        if (results.GetRoundsCount() == 0)
        {
            StartCoroutine(MasterSpeaks(Locale.T("master_of_spear_line2"), true, () =>
            {
                // Shown only after line2 ends, so the profile arrow appears once the round
                // dialog's bar has moved away.
                ShowTopBar(true);
                StartCoroutine(MasterSpeaks(Locale.T("master_of_spear_line3"), false, () =>
                {
                    // Stores the lance type as the armor shop tab before the player opens the
                    // shop.
                    ControlDialogArmorShopModal.SaveTab((int)Model.Armor.Type.Lance);
                    ShowFrame(new Vector2(217, 60), new Vector3(92.46f, 47, -40));
                    ShowArrow(new Vector3(66.0f, 47.0f, -40), 90, new Vector3(50, 300));

                    StartCoroutine(MasterSpeaks(Locale.T("master_of_spear_line3"), false, () =>
                    {                      
                        ShowFrame(new Vector2(95, 50), new Vector3(145.56f, 49.15f, -40));
                        ShowArrow(new Vector3(155, 51, -40), 270, new Vector3(50, 70));

                        StartCoroutine(MasterSpeaks(Locale.T("master_of_spear_line3"), false, () =>
                        {                       
                            ShowFrame(new Vector2(95, 50), new Vector3(0.79f, -73.6f, -80));
                            ShowArrow(new Vector3(-6, -75, -80), 90, new Vector3(50, 150));

                            // Looked up once, when this step starts; if no confirmation is open
                            // then, its cancel button keeps its state.
                            var confirmBuyItem = FindObjectOfType(typeof(ControlConfirmBuyItem)) as ControlConfirmBuyItem;
                            if (confirmBuyItem != null)
                            {
                                confirmBuyItem.cancelButton.SetControlState(UIButton.CONTROL_STATE.DISABLED);
                            }

                            StartCoroutine(MasterSpeaks(Locale.T("master_of_spear_line3"), false, () =>
                            {
                                ShowFrame(new Vector2(105, 45), new Vector3(9.72f, -144.65f, -40));
                                ShowArrow(new Vector3(0, -145, -40), 90, new Vector3(50, 100));

                                StartCoroutine(MasterSpeaks(Locale.T("master_of_spear_line3"), false, () =>
                                {
                                    // The bar is hidden before the round is recorded; false drops
                                    // the rigged copies, so round 1 starts from the unmodified
                                    // knights.
                                    HideTopBar();
                                    CountRound(false);
                                    NewRound();
                                }, 15));
                            }, 15));
                        }, 15));
                    }, 15));
                }, 15));
            }, 15));
        }

        // The closing speech of round 1 runs only when the tutorial reached its end and set
        // profileClosed.
        if (results.GetRoundsCount() == 1 && profileClosed == true)
        {
            StartCoroutine(MasterSpeaks(Locale.T("master_of_spear_line5"), true, () =>
            {
                CountRound(true);

                // Saved at once, so MasterOfSpearDefeated reads true from then on.
                prefs.SetInt("IsMasterOfSpearDefeated", 1);
                prefs.Save();

                BattleFinished();
            }, 15));       
        }
    }

    /// <summary>
    /// Checks run in order and the first match returns true, most of them setting one progress flag
    /// so each poll advances at most one step. Returning false keeps MasterSpeaks waiting.
    /// </summary>
    public override bool Continue()
    {
        if (results.GetRoundsCount() == 0 && roundState == RoundState.Start && hint == null)
        {
            return true;
        }

        // Ends the tap-skippable line2 speech after round 0 once its hint is gone.
        if (results.GetRoundsCount() == 0 && roundState == RoundState.End && hint == null)
        {
            return true;
        }

        ControlDialogProfileSelector profileSelector = FindObjectOfType(typeof(ControlDialogProfileSelector)) as ControlDialogProfileSelector;
        if (profileSelector != null && results.GetRoundsCount() == 0 && roundState == RoundState.End)
        {
            // The profile selector counts as open while its local z is above -1000 and as closed
            // below it.
            if (profileSelector.gameObject.transform.localPosition.z > -1000 && profileOpened == false)
            {
                profileOpened = true;
                return true;
            }
        }

        // The shop counts as open when a ControlDialogShopsModal is present.
        ControlDialogShopsModal armorShop = FindObjectOfType(typeof(ControlDialogShopsModal)) as ControlDialogShopsModal;
        if (armorShop != null && results.GetRoundsCount() == 0 && roundState == RoundState.End && profileOpened == true && armorShopOpened == false)
        {
            armorShopOpened = true;
            return true;
        }


        // The lance shop is rebuilt on every poll. When it still has goods but none of lance type,
        // two consecutive polls mark first the purchase and then its confirmation.
        Model.GoodsProvider lanceShop = Model.ShopProviders.armorShop(Model.Armor.Type.Lance, string.Empty, 0);
        Model.GoodsProvider.Item foundLance = lanceShop.goods.Find(g => g.armor.armorType == Model.Armor.Type.Lance);
        if (armorShopOpened && lanceBuyed == false && foundLance == null && lanceShop.goods.Count != 0)
        {
            lanceBuyed = true;
            return true;
        }

        if (armorShopOpened && lanceBuyed == true && buyConfirmed == false && foundLance == null && lanceShop.goods.Count != 0)
        {
            buyConfirmed = true;
            return true;
        }

        // Alternative route: an open purchase confirmation before lanceBuyed is set also counts as
        // buying.
        var confirmBuyItem = FindObjectOfType(typeof(ControlConfirmBuyItem)) as ControlConfirmBuyItem;
        if (confirmBuyItem != null && results.GetRoundsCount() == 0 && roundState == RoundState.End && profileOpened == true &&
            armorShopOpened == true && lanceBuyed == false)
        {
            lanceBuyed = true;
            return true;
        }

        // The shop is still present and the confirmation gone after buying, so the purchase counts
        // as confirmed.
        if (armorShop != null && confirmBuyItem == null && results.GetRoundsCount() == 0 && roundState == RoundState.End && profileOpened == true
            && armorShopOpened == true && lanceBuyed == true && buyConfirmed == false)
        {
            buyConfirmed = true;
            return true;
        }

        // Closing the profile counts only when no purchase confirmation is still open.
        if (profileSelector != null && confirmBuyItem == null && results.GetRoundsCount() == 0 && roundState == RoundState.End && profileOpened == true
            && armorShopOpened == true && lanceBuyed == true && buyConfirmed == true)
        {

            if (profileSelector.transform.localPosition.z < -1000 && profileClosed == false)
            {
                profileClosed = true;
                return true;
            }
        }

        // Round 1 speeches end only when every tutorial flag is set and the current hint is gone.
        if (results.GetRoundsCount() == 1 && roundState == RoundState.Start && profileOpened == true &&
            armorShopOpened == true && lanceBuyed == true && buyConfirmed == true && profileClosed == true && hint == null)
        {
            return true;
        }

        if (results.GetRoundsCount() == 1 && roundState == RoundState.End && profileOpened == true &&
               armorShopOpened == true && lanceBuyed == true && buyConfirmed == true && profileClosed == true && hint == null)
        {
            return true;
        }



        // An open message box before anything is bought also counts as the purchase step.
        DialogMessageBox messageBox = FindObjectOfType(typeof(DialogMessageBox)) as DialogMessageBox;
        if (messageBox != null && results.GetRoundsCount() == 0 && roundState == RoundState.End && profileOpened == true &&
            armorShopOpened == true && lanceBuyed == false && buyConfirmed == false && profileClosed == false)
        {
            lanceBuyed = true;
            return true;
        }
		// Nothing new has happened, so MasterSpeaks waits another half second.
		return false;
    }
}
