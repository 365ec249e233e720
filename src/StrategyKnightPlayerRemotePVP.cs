/*
 * Remote opponent in an online match: the knight is moved only by the round's enemy lance and
 * shield events, subscribed in InitStrategy and removed in OnDestroy with the same handlers.
 */
using UnityEngine;

public class StrategyKnightPlayerRemotePVP : StrategyKnight {
	public StrategyKnightPlayerRemotePVP()
	{
	}

	public override void InitStrategy(Knight knight){
		base.InitStrategy (knight);
		idleTime = 0.5f;
        Match.Instance.RoundState.OnEnemyMovedLance += knight.MoveLance;
        Match.Instance.RoundState.OnEnemyMovedShield += knight.MoveShield;
	}

	public override void OnDestroy ()
	{
		Debug.Log ("Destroy strategy");
		base.OnDestroy ();
        Match.Instance.RoundState.OnEnemyMovedLance -= knight.MoveLance;
        Match.Instance.RoundState.OnEnemyMovedShield -= knight.MoveShield;
	}

	/// <summary>
	/// The same 0.1 action speed as the local touch strategy.
	/// </summary>
	public override float GetActionsSpeed ()
	{
		return 0.1f;
	}
}
