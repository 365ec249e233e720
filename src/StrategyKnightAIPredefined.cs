/*
 * Replaces the AI's lance and shield logic with fixed positions given to the constructor; the
 * ability decisions from the base class still run. A value of −1 leaves that weapon untouched, and
 * the others go straight to knight.MoveLance or knight.MoveShield without the boss ranges.
 */
using UnityEngine;

public class StrategyKnightAIPredefined : StrategyKnightAI {
	protected float selectedAttack = -1f;
	protected float selectedDefence = -1f; 
	
	public StrategyKnightAIPredefined(float selectedAttack, float selectedDefence)
	{
		this.selectedAttack = selectedAttack;
		this.selectedDefence = selectedDefence;
	}

	protected override void MakeDecisionLance ()
	{
		// −1 means no fixed aim, so the lance is not moved at all.
		if (selectedAttack != -1f)
		{
            knight.MoveLance(selectedAttack);
		}
	}

	protected override void MakeDecisionShield ()
	{
		if (selectedDefence != -1f)
		{
			knight.MoveShield(selectedDefence);
		}
	}
}
