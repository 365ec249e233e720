/*
 * A fixed-shield AI that never moves its lance (attack −1) and, after normal initialization, calls
 * EffectMagnetEnemy on its knight.
 */
using UnityEngine;

public class StrategyKnightAIPredefinedShieldHitter : StrategyKnightAIPredefined {

	public StrategyKnightAIPredefinedShieldHitter(float selectedDefence) : base(-1, selectedDefence)
	{
	}

	public override void InitStrategy(Knight knight){
		base.InitStrategy (knight);
		knight.EffectMagnetEnemy ();
	}
}
