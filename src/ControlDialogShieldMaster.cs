/*
 * Runs the scripted two-round battle against the master of shield. Each round clones both knights,
 * rigs the clones' stats by round index and opens with a master speech before the countdown. After
 * the first round, a chain of nested master speeches guides the player through the top bar,
 * profile, armor shop and a shield purchase. Each step waits until Continue sees the player's next
 * action, tracked by one-shot boolean flags. The first round is then recorded without keeping stat
 * changes and a new round starts. After the second round, the result is kept, the defeat flag is
 * saved and the battle ends.
 */
using System;
using UnityEngine;
using Model;

public class ControlDialogShieldMaster : ControlDialogMaster
{
    /// <summary>
    /// Progress flags of the first-round tutorial, set by Continue in order: profileOpened,
    /// armorShopOpened, shieldTabSelected, shieldBuyed, buyConfirmed, then profileClosed. None is
    /// ever cleared, so each step fires once per dialog instance.
    /// </summary>
    bool profileOpened;
    bool profileClosed;
	bool armorShopOpened;
    bool shieldBuyed;
    bool buyConfirmed;
    bool shieldTabSelected;

	/// <summary>
	/// The opponent is renamed and its abilities reset before the base setup. On tournament level 2
	/// with MastersTutorials enabled, every armor piece is set to level 20 with career "paropank",
	/// whatever values it held before.
	/// </summary>
	public override void Init(Model.Knight leftKnight, Model.Knight rightKnight, Model.Background background, int tournamentLevel, int battleIndex)
	{
		rightKnight.displayName = Locale.T("master_of_shield_name");
		rightKnight = ResetAbilities(rightKnight);
		if (tournamentLevel == 2 && FeatureUpdateManager.MastersTutorials)
        {
            // сбрасываем настройки брони
            for(int i = 0; i != rightKnight.armors.Length; i++)
            {
				rightKnight.armors[i].level = 20;
				rightKnight.armors[i].career = "paropank";
            }
        }

		base.Init (leftKnight, rightKnight, background, tournamentLevel, battleIndex);
	}

    /// <summary>
    /// roundIndex is results.GetRoundsCount(), so 0 prepares the first round and 1 the second; any
    /// other value leaves the stats as cloned. Setting attackMin and attackMax to the same number
    /// fixes the attack range to one value.
    /// </summary>
    private void PrepareKnightsForRound(int roundIndex)
    {
        // первый раунд
        if (roundIndex == 0)
        {
            leftKnightBattleCopy.knight.armors[0].durability = 1;

            // Example: with the master at 300 hit points, both bounds of the player's melee and
            // ranged attack become 150, while the master's melee attack becomes twice the player's
            // hit points, say 400 for 200.
            leftKnight.knight.armors[(int)Model.Armor.Slot.MELEE].attackMax = Convert.ToInt32(rightKnight.GetHitPoints() / 2);
            leftKnight.knight.armors[(int)Model.Armor.Slot.MELEE].attackMin = Convert.ToInt32(rightKnight.GetHitPoints() / 2);
            leftKnight.knight.armors[(int)Model.Armor.Slot.RANGE].attackMax = Convert.ToInt32(rightKnight.GetHitPoints() / 2);
            leftKnight.knight.armors[(int)Model.Armor.Slot.RANGE].attackMin = Convert.ToInt32(rightKnight.GetHitPoints() / 2);

            rightKnight.knight.armors[(int)Model.Armor.Slot.MELEE].attackMax = Convert.ToInt32(leftKnight.GetHitPoints() * 2);
            rightKnight.knight.armors[(int)Model.Armor.Slot.MELEE].attackMin = Convert.ToInt32(leftKnight.GetHitPoints() * 2);
            // The first armor piece gets durability 100000 on the master's side and 1 on the
            // player's battle copy; the second round swaps these two values.
            rightKnight.knight.armors[0].durability = 100000;
        }

        // второй раунд
        if(roundIndex == 1)
        {
            // Example: with the master at 300 hit points, the player's melee and ranged attack
            // bounds all become 300.
            leftKnight.knight.armors[(int)Model.Armor.Slot.MELEE].attackMax = Convert.ToInt32(rightKnight.GetHitPoints());
            leftKnight.knight.armors[(int)Model.Armor.Slot.MELEE].attackMin = Convert.ToInt32(rightKnight.GetHitPoints());
            leftKnight.knight.armors[(int)Model.Armor.Slot.RANGE].attackMax = Convert.ToInt32(rightKnight.GetHitPoints());
            leftKnight.knight.armors[(int)Model.Armor.Slot.RANGE].attackMin = Convert.ToInt32(rightKnight.GetHitPoints());

            rightKnight.knight.armors[0].durability = 1;
            leftKnightBattleCopy.knight.armors[0].durability = 100000;

            // Block 1 is written to the master's armor slots 0, 3, 1, 4, 2 and 7.
            rightKnight.knight.armors[0].block = 1;
            rightKnight.knight.armors[3].block = 1;
            rightKnight.knight.armors[1].block = 1;
            rightKnight.knight.armors[4].block = 1;
            rightKnight.knight.armors[2].block = 1;
            rightKnight.knight.armors[7].block = 1;

            // The master's melee attack drops to a quarter, for example 400 to 100.
            rightKnight.knight.armors[(int)Model.Armor.Slot.MELEE].attackMax /= 4;
            rightKnight.knight.armors[(int)Model.Armor.Slot.MELEE].attackMin /= 4;
        }
    }

    /// <summary>
    /// Runs once per round and clones fresh battle copies each time, so stat changes made to the
    /// copies only carry into later rounds when CountRound(true) adopts them.
    /// </summary>
    protected override void ShowRoundDialog()
    {
        MusicPlay();

        roundDialog = (ControlDialogRound)roundPrefab.CreateInstance(gameObject);

        leftKnightBattleCopy = leftKnight.Clone();
        rightKnightBattleCopy = rightKnight.Clone();

        // Must follow the cloning, since it writes to the battle copies as well as to leftKnight
        // and rightKnight.
        PrepareKnightsForRound(results.GetRoundsCount());

        var strategyKnightLeft = new StrategyKnightPlayerTarget(weatherEffect.Weather);
        var strategyKnightRight = new StrategyKnightAIPredefinedShieldHitter(0.0f);

        // Both strategies are given their waiting-for-start state as the initial state.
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
        
        roundDialog.enablePauseMenu = false;
        PerformStartActionForRound();
    }


    /// <summary>
    /// Round 0 opens with line1 only while profileClosed is false, and round 1 opens with line3
    /// only once profileClosed is true; round 2 goes straight to the countdown. The countdown is
    /// the follow-up action, so it starts only after Continue lets the speech end.
    /// </summary>
    void PerformStartActionForRound()
    {
        roundState = RoundState.Start;

        if ((results.GetRoundsCount() == 0) && (profileClosed == false))
        {
            StartCoroutine(MasterSpeaks(Locale.T("master_of_shield_line1"), true, () =>
            {
                roundDialog.ShowCountDown();
            },  15));
        }

        if ((results.GetRoundsCount() == 1) && (profileClosed == true))
        {
            StartCoroutine(MasterSpeaks(Locale.T("master_of_shield_line3"), true, () =>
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
    /// OnEndRound runs on both battle copies. With saveChanges true the copies become the knights
    /// for later rounds; with false the originals stay and this round's stat changes are dropped.
    /// Either way, results receive the left round calculator, carrying the health bottles used, and
    /// the right one.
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
    /// After round 0, six nested speeches run; each follow-up draws the next frame and arrow, then
    /// starts the next speech, which ends when Continue reports the next flag. The last follow-up
    /// records the round, hides the bar and starts a new round.
    /// </summary>
    void PerformEndActionForRound()
    {
        roundState = RoundState.End;

        if (results.GetRoundsCount() == 0)
        {
            // Passing true makes the profile arrow appear once the round dialog's bar has moved
            // away.
            ShowTopBar(true);
            // Not skippable by tap and shown at font size 13; this first step ends when Continue
            // sees the profile selector open.
            StartCoroutine(MasterSpeaks(Locale.T("master_of_shield_line2"), false, () =>
            {
                // Stores the shield type as the armor shop tab before the player opens the shop.
                ControlDialogArmorShopModal.SaveTab((int)Model.Armor.Type.Shield);
                ShowFrame(new Vector2(217, 60), new Vector3(92.46f, 47, -40));               
                ShowArrow(new Vector3(66.0f, 47.0f, -40), 90, new Vector3(50, 300));

                StartCoroutine(MasterSpeaks(Locale.T("master_of_shield_line2"), false, () =>
                {             
                    ShowFrame(new Vector2(60, 53), new Vector3(105.13f, 94.27f, -40));
                    ShowArrow(new Vector3(105, 103, -40), 180, new Vector3(50, 70));

                    StartCoroutine(MasterSpeaks(Locale.T("master_of_shield_line2"), false, () =>
                    {                      
                        ShowFrame(new Vector2(95, 50), new Vector3(145.56f, 49.15f, -40));
                        ShowArrow(new Vector3(155, 51, -40), 270, new Vector3(50, 70));

                        StartCoroutine(MasterSpeaks(Locale.T("master_of_shield_line2"), false, () =>
                        {                       
                            ShowFrame(new Vector2(95, 50), new Vector3(0.79f, -73.6f, -80));
                            ShowArrow(new Vector3(-6, -75, -80), 90, new Vector3(50, 150));

                            // Looked up once, when this step starts; if no confirmation is open at
                            // that moment, its cancel button keeps its state.
                            var confirmBuyItem = FindObjectOfType(typeof(ControlConfirmBuyItem)) as ControlConfirmBuyItem;
                            if (confirmBuyItem != null)
                            {
                                // The disabled state is applied to the cancel button of an open buy
                                // confirmation, leaving the player to confirm the purchase.
                                confirmBuyItem.cancelButton.SetControlState(UIButton.CONTROL_STATE.DISABLED);
                            }

                            StartCoroutine(MasterSpeaks(Locale.T("master_of_shield_line2"), false, () =>
                            {
                                ShowFrame(new Vector2(105, 45), new Vector3(9.72f, -144.65f, -40));
                                ShowArrow(new Vector3(0, -145, -40), 90, new Vector3(50, 100));

                                StartCoroutine(MasterSpeaks(Locale.T("master_of_shield_line2"), false, () =>
                                {                
                                    // Passing false keeps the original knights, so the rigged
                                    // first-round stats are not carried on.
                                    CountRound(false);
                                    HideTopBar();
                                    NewRound();
                                }, 15));
                            }, 15));
                        }, 15));
                    }, 15));
                }, 15));
            }, 13));
        }

        if (results.GetRoundsCount() == 1)
        {
            // Tap-skippable; only after this speech is the round kept, the master marked defeated
            // and the battle finished.
            StartCoroutine(MasterSpeaks(Locale.T("master_of_shield_line4"), true, () =>
            {
                CountRound(true);

                // Saved at once, so MasterOfShieldDefeated reads true from then on.
                prefs.SetInt("IsMasterOfShieldDefeated", 1);
                prefs.Save();

                BattleFinished();
            }, 15));       
        }
    }

    /// <summary>
    /// Checks run in order and the first match returns true. Most of them set one progress flag, so
    /// successive polls advance the tutorial one step each. Returning false makes MasterSpeaks keep
    /// waiting.
    /// </summary>
    public override bool Continue()
    {
        // The round 0 opening speech ends once its hint compares equal to null.
        if (results.GetRoundsCount() == 0 && roundState == RoundState.Start && hint == null)
        {
            return true;
        }

        ControlDialogProfileSelector profileSelector = FindObjectOfType(typeof(ControlDialogProfileSelector)) as ControlDialogProfileSelector;
        if (profileSelector != null && results.GetRoundsCount() == 0 && roundState == RoundState.End)
        {
            // The profile selector counts as open while its local z is above -1000; the check at
            // the end of the tutorial treats it as closed below that.
            if (profileSelector.gameObject.transform.localPosition.z > -1000 && profileOpened == false)
            {
                profileOpened = true;
                return true;
            }
        }

		ControlShopItem armorShop = FindObjectOfType(typeof(ControlShopItem)) as ControlShopItem;
        if (armorShop != null && results.GetRoundsCount() == 0 && roundState == RoundState.End && profileOpened == true && armorShopOpened == false)
        {
            armorShopOpened = true;
            return true;
        }

        // Reads the stored armor shop tab from the ArmorPartsShopTab node; a value of 0 marks the
        // shield-tab step as done.
        Preferences prefs = CD.player.personalSettings.GetPrefs();
        Preferences prefsShop = prefs.GetNode("ArmorPartsShopTab");
        int tab = prefsShop.GetInt("Tab");
        if (tab == 0 && results.GetRoundsCount() == 0 && roundState == RoundState.End && profileOpened == true && armorShopOpened == true && shieldTabSelected == false)
        {
            shieldTabSelected = true;
            return true;
        }

		// The shield shop is rebuilt on every poll. When it still has goods but none of shield
		// type, two consecutive polls mark first the purchase and then its confirmation.
		Model.GoodsProvider shieldShop = Model.ShopProviders.armorShop(Model.Armor.Type.Shield, string.Empty, 0);
		Model.GoodsProvider.Item foundShield = shieldShop.goods.Find(g => g.armor.armorType == Model.Armor.Type.Shield);
        if (shieldTabSelected && shieldBuyed == false && foundShield == null && shieldShop.goods.Count != 0)
        {
            shieldBuyed = true;
            return true;
        }

        if (shieldTabSelected && shieldBuyed == true && buyConfirmed == false && foundShield == null && shieldShop.goods.Count != 0)
        {
            buyConfirmed = true;
            return true;
        }

        var confirmBuyItem = FindObjectOfType(typeof(ControlConfirmBuyItem)) as ControlConfirmBuyItem;
        // Alternative route: an open purchase confirmation before shieldBuyed is set also counts
        // as buying.
        if (confirmBuyItem != null && results.GetRoundsCount() == 0 && roundState == RoundState.End && profileOpened == true && 
            armorShopOpened == true && shieldTabSelected == true && shieldBuyed == false)
        {
            shieldBuyed = true;
            return true;
        }

		// The shop is still present and the confirmation gone after buying, so the purchase counts
		// as confirmed.
		if (armorShop != null && confirmBuyItem == null && results.GetRoundsCount() == 0 && roundState == RoundState.End && profileOpened == true 
            && armorShopOpened == true && shieldTabSelected == true && shieldBuyed == true && buyConfirmed == false)
        {
            buyConfirmed = true;
            return true;
        }

		// Last tutorial step: the profile selector below z -1000 sets profileClosed, which ends
		// the final speech and lets round 1 open with line3.
		if (profileSelector != null && results.GetRoundsCount() == 0 && roundState == RoundState.End && profileOpened == true 
            && armorShopOpened == true && shieldTabSelected == true && shieldBuyed == true && buyConfirmed == true)
        {
            if (profileSelector.transform.localPosition.z < -1000 && profileClosed == false)
            {
                profileClosed = true;
                return true;
            }
        }
        // tutorial flow END

        if (results.GetRoundsCount() == 1 && roundState == RoundState.Start && hint == null)
        {
            return true;
        }

		if (results.GetRoundsCount() == 1 && roundState == RoundState.End && hint == null)
        {
            return true;
        }

        // An open message box before anything is bought also counts as the purchase step.
        DialogMessageBox messageBox = FindObjectOfType(typeof(DialogMessageBox)) as DialogMessageBox;
        if (messageBox != null && results.GetRoundsCount() == 0 && roundState == RoundState.End && profileOpened == true && 
            armorShopOpened == true && shieldTabSelected == true && shieldBuyed == false && buyConfirmed == false && profileClosed == false)
        {
            shieldBuyed = true;
            return true;
        }

		// Nothing new has happened, so MasterSpeaks waits another half second.
		return false;
    }
}
