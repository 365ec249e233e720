/*
 * Survival battle dialog: Init reads the saved hit point percent, builds survival results with it,
 * wraps both knights and presets the left knight's damage to match before showing the first round.
 */
using UnityEngine;
using Model;

public class ControlDialogSurvivalBattle : ControlDialogBattle
{
	public ControlDialogSurvivalBattle() 
	{}

	override public void Init(Model.Knight leftKnight, Model.Knight rightKnight, Model.Background background, 
									 int tournamentLevel, int battleIndex)
	{
		this.battleIndex = battleIndex;
		float hitPointPercent = CD.player.personalSettings.GetHitPointPercent();
		results = new BattleResultsSurvival(tournamentLevel, hitPointPercent);
		this.leftKnight = new BattleKnight(leftKnight);
		this.rightKnight = new BattleKnight(rightKnight);
		career = background.career;
		
		SetHitPointPercent(this.leftKnight, hitPointPercent);
		CreateWeather(background.weather);
		ShowRoundDialog();
	}
	
	public override void OnRoundFinished()
	{
		base.OnRoundFinished();
	}
	
	protected override void ShowRoundDialog()
	{
		base.ShowRoundDialog();
	}

	public float GetPlayerHitPointsPerCent()
	{
		// Effects are active only while the percent is read, and are stopped again before
		// returning.
		leftKnight.StartEffects();
		float hitPointsPercent = leftKnight.GetHitPointsPerCent();
		leftKnight.StopEffects();
		return hitPointsPercent;
	}
	
	void SetHitPointPercent(BattleKnight knightModel, float hitPointsPercent)
	{
		// Example: 0.75 with 200 hit points gives damage 50, leaving 150.
		knightModel.damage = (1 - hitPointsPercent)*knightModel.GetHitPoints();
	}
}
